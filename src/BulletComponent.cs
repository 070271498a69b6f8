/*
 * Moves a projectile along its own forward axis at constant speed and removes it once the distance
 * implied by its age passes maxDistance. On touching a trigger it hurts any LivingComponent except
 * chickens and the shooter, then destroys itself.
 */
using System;
using UnityEngine;


[Serializable]
public class BulletComponent : MonoBehaviour { public float damage = 10;
public float speed = 5;
public float maxDistance = 100.0f;

private float birthTime;

public Transform shooter;

// Use this for initialization
public virtual void Start()
{
    Vector3 speedVector = speed * Vector3.forward;
    transform.Translate(speedVector * Time.deltaTime);
    birthTime = Time.time;
}

// Update is called once per frame
public virtual void Update()
{
    Vector3 speedVector = speed * Vector3.forward;
    transform.Translate(speedVector * Time.deltaTime);
    // Distance is age times speed, so with 100 and 5 a bullet lives 20 seconds.
    float distanceTraveled = (Time.time - birthTime) * speed;
    if (distanceTraveled > maxDistance)
    {
        Destroy(gameObject);
    }
}

public virtual void OnTriggerEnter(Collider collider)
{
    if (collider.gameObject.tag == "Chicken")
           return;
    if (collider.transform == shooter)
        return;
    LivingComponent victim = (LivingComponent)collider.gameObject.GetComponent(typeof(LivingComponent));
    if (victim)
    {
        victim.Hurt(damage);
        Debug.Log("Bullet Damage!");
    }
    Destroy(gameObject);
}
}
