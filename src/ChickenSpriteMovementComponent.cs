/*
 * Keeps the Animator's integer "State" parameter in step with the character: 5 once the
 * LivingComponent reports no health, 1 while the motor's requested direction is near zero, and 3
 * otherwise.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(LivingComponent))]
[RequireComponent(typeof(CharacterMotor))]
[Serializable]
public class ChickenSpriteMovementComponent : MonoBehaviour { private CharacterMotor motor;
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
    // Death is checked first, so a dead character shows state 5 even while a direction is still
    // set.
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
}
