/*
 * Tracks health, which starts at maxHealth in Start. Hurt subtracts damage, and once health is
 * zero or below it destroys the object, first setting NextLevelParams.chickenIsDead if the object
 * is tagged "Chicken", which ends the round in LevelController.
 */
using System;
using UnityEngine;

[Serializable]
public class LivingComponent : MonoBehaviour { public float maxHealth = 100;
private float health;

public virtual void Start()
{
    health = maxHealth;
}

public virtual bool Alive()
{
    return health > 0;
}

public virtual float Health()
{
    return health;
}

public virtual void Hurt(float damage)
{
    health -= damage;
    Debug.Log(String.Format("Ow. {0} {1}", this.gameObject, health));

    if (!Alive())
    {
        if (this.gameObject.tag == "Chicken")
        {
            Debug.Log("Chicken is dead!");
            NextLevelParams.chickenIsDead = 1;
        }
        Destroy(this.gameObject);
    }
}
}
