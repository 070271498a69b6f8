/*
 * The player's counterpart to the AI controller: it writes the input direction into the motor and
 * requests an attack on Fire1, leaving the cooldown to AttackComponent.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(AttackComponent))]

[Serializable]
public class PlatformInputController : MonoBehaviour { private AttackComponent attackComponent;
private CharacterMotor motorComponent;

public virtual void Awake()
{
    attackComponent = (AttackComponent)GetComponent(typeof(AttackComponent));
    motorComponent = (CharacterMotor)GetComponent(typeof(CharacterMotor));
}

public virtual void Update()
{
    Vector3 input = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
    // Normalizing keeps diagonals from being faster: (1, 1) becomes about (0.71, 0.71).
    motorComponent.inputMoveDirection = Vector3.Normalize(input);

    if (Input.GetButtonDown("Fire1"))
    {
        attackComponent.TryAttack();
    }
}
}
