/*
 * Performs melee strikes with a cooldown: TryAttack, called by the AI or the player input
 * controller, lets Attack run at most once per attackCycleSeconds. Attack casts a ray from the
 * object along the motor's last movement direction and hurts each LivingComponent it hits within
 * attackRadius whose tag differs from its own.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackComponent : MonoBehaviour { public float attackStrength = 5;
public float attackRadius = 2.25f;
public float attackCycleSeconds = 0.75f;

private float lastAttackTimeSeconds = Mathf.NegativeInfinity;

private CharacterMotor motorComponent;
public AudioClip attackSound;

private Animator animator;

public virtual void Awake()
{
    motorComponent = (CharacterMotor)GetComponent(typeof(CharacterMotor));
    animator = (Animator)GetComponent(typeof(Animator));
}

public virtual void TryAttack()
{
    if (CanAttackNow())
    { 
        Attack(); 
    }
}

private bool CanAttackNow()
{
    // The timer starts at negative infinity, so the first call succeeds; after an attack at 2.0 s
    // with a 0.75 s cycle, the next one succeeds only once Time.time passes 2.75.
    return (lastAttackTimeSeconds + attackCycleSeconds < Time.time);
}

private void Attack()
{
    RaycastHit[] hits = Physics.RaycastAll(gameObject.transform.position, motorComponent.lastInputMoveDirection, attackRadius);
    foreach (RaycastHit hit in hits)
    {
        if (hit.collider.gameObject.tag != gameObject.tag)
        {
            LivingComponent victim = (LivingComponent)hit.collider.gameObject.GetComponent(typeof(LivingComponent));
            if (victim)
            {
                victim.Hurt(attackStrength);
            }
        }
    }
    FoxSpriteMovementComponent foxSprite = (FoxSpriteMovementComponent)GetComponent(typeof(FoxSpriteMovementComponent));
    if (foxSprite)
    {
        foxSprite.AttackingNow();
    }
    // attack cooldown
    lastAttackTimeSeconds = Time.time;
    audio.PlayOneShot(attackSound);
}
}
