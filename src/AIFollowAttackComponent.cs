/*
 * Drives a character without player input: each physics step it finds the nearest object carrying
 * attackTag, steers the CharacterMotor toward it and asks the AttackComponent to strike once the
 * target is within attackRadius. Both sibling components are cached in Awake, and the
 * RequireComponent attributes make sure they exist on the same object.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(AttackComponent))]

[Serializable]
public class AIFollowAttackComponent : MonoBehaviour { public string attackTag;
public float speedFactor = 0.5f;

private AttackComponent attackComponent;
private CharacterMotor motorComponent;

public virtual void Awake()
{
    attackComponent = (AttackComponent)GetComponent(typeof(AttackComponent));
    motorComponent = (CharacterMotor)GetComponent(typeof(CharacterMotor));
}

public virtual void FixedUpdate()
{
GameObject target = FindClosestTarget();
    if (target)
    {
        if (Vector3.Distance(transform.position, target.transform.position) <= attackComponent.attackRadius)
        {
            attackComponent.TryAttack();
        }
        // The unit direction is scaled by speedFactor, and the motor later multiplies by maxSpeed,
        // so with 0.5 and 5 the character moves at 2.5 units per second.
        motorComponent.inputMoveDirection = Vector3.Normalize(target.transform.position - transform.position)*speedFactor;
    }
    else
    {
        motorComponent.inputMoveDirection = Vector3.zero;
    }
}

private GameObject FindClosestTarget()
{
    GameObject closestTarget = null;
    float distanceToClosestTarget = Mathf.Infinity;
    float distanceBetween;
    foreach (GameObject foundTarget in GameObject.FindGameObjectsWithTag(attackTag))
    {
        distanceBetween = Vector3.Distance(transform.position, foundTarget.transform.position);
        // Strict less-than keeps the first of equally distant targets, and skipping the own object
        // stops a character that carries its target tag from choosing itself.
        if (distanceBetween < distanceToClosestTarget && foundTarget != gameObject)
        {
        closestTarget = foundTarget;
        distanceToClosestTarget = distanceBetween;
        }
    }
    return closestTarget;
}

}
