/*
 * Keeps this child offset from its parent toward the parent motor's last direction, at most 0.3
 * units away; the parent must carry a CharacterMotor.
 */
using System;
using UnityEngine;

[Serializable]
public class PitchforkComponent : MonoBehaviour { private CharacterMotor motor;

public virtual void Awake()
{
    motor = (CharacterMotor)transform.parent.gameObject.GetComponent(typeof(CharacterMotor));
}

public virtual void FixedUpdate()
{
    // move with parent 
    transform.localPosition = Vector3.ClampMagnitude(motor.lastInputMoveDirection, 0.3f);
}
}
