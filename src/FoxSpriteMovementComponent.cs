/*
 * Chooses the animation state the same way as the chicken's (5 when dead, 1 when idle, 3 when
 * moving). AttackComponent also calls AttackingNow to show state 6.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(LivingComponent))]
[RequireComponent(typeof(CharacterMotor))]
[Serializable]
public class FoxSpriteMovementComponent : MonoBehaviour { 
private CharacterMotor motor;
private Animator animator;
private LivingComponent livingComponent;

public virtual void Awake()
{
    motor = (CharacterMotor)GetComponent(typeof(CharacterMotor));
    animator = (Animator)GetComponent(typeof(Animator));
    livingComponent = (LivingComponent)GetComponent(typeof(LivingComponent));
}

// Update is called once per frame
public virtual void Update()
{
    int animationState = animator.GetInteger("State");
    int desiredState;
    if (livingComponent.Alive() == false)
    {
        desiredState = 5;
    }
    else if (motor.inputMoveDirection.sqrMagnitude < 0.01f)
    {
        desiredState = 1;
    }
    else
    {
        desiredState = 3;
    }
    if (desiredState != animationState)
        animator.SetInteger("State", desiredState);
}

public virtual void AttackingNow() {
    // On its next run, Update sees that 6 differs from 1, 3 or 5 and overwrites it, so the attack
    // state lasts only until then.
    animator.SetInteger("State", 6);
}
}
