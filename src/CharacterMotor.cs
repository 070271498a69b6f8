/*
 * Turns the direction in inputMoveDirection, written by the AI or the player controller, into
 * CharacterController movement each physics step. It scales that direction by maxSpeed, caps the
 * speed in the XY plane, and remembers the last meaningful direction for attacks, weapons and
 * sprite logic.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
[Serializable]
public class CharacterMotor : MonoBehaviour { public Vector3 inputMoveDirection = Vector3.zero;
public Vector3 lastInputMoveDirection = Vector3.zero;
public float maxSpeed = 5.0f;

private Vector3 currentVelocity = Vector3.zero;
private CharacterController characterController;

public virtual void Awake()
{
    characterController = (CharacterController)GetComponent(typeof(CharacterController));
}

public virtual void FixedUpdate()
{
    if (inputMoveDirection.sqrMagnitude > 0.01f)
    {
        // Inputs with a squared length of 0.01 or less leave the stored direction unchanged, so an
        // idle character keeps its last heading.
        lastInputMoveDirection = inputMoveDirection;
    }
    Vector3 velocity = inputMoveDirection * maxSpeed;
    velocity = RevertToXYPlane(velocity, transform.position);
    velocity = EnforceMaxSpeed(velocity);
    Vector3 movementThisStep = velocity * Time.fixedDeltaTime;
    Vector3 oldPosition = transform.position;
    characterController.Move(movementThisStep);
    currentVelocity = (transform.position - oldPosition) / Time.fixedDeltaTime;
}

//ensures that the output is up-vector component is attenuated to be on the XY plane.
private Vector3 RevertToXYPlane(Vector3 inputVelocity, Vector3 position)
{
    Vector3 newVelocity = inputVelocity;
    newVelocity.z = -position.z * position.z * Time.fixedDeltaTime;
    if (newVelocity.z <= 0.01)
    {
        newVelocity.z = 0;
    }
    return newVelocity;
}

private Vector3 EnforceMaxSpeed(Vector3 inputVelocity)
{
    Vector3 newVelocity = inputVelocity;
    // Only x and y count toward speed: for (4, 4) the length is about 5.66, above 5, so both
    // components are rescaled to about 3.54.
    float speed = Mathf.Sqrt(inputVelocity.x * inputVelocity.x + inputVelocity.y * inputVelocity.y);
    if (speed > maxSpeed)
    {
        newVelocity.x = (inputVelocity.x / speed) * maxSpeed;
        newVelocity.y = (inputVelocity.y / speed) * maxSpeed;
    }
    else if (speed <= 0.01)   // optional: enforce complete halting
    {
        newVelocity.x = 0;
        newVelocity.y = 0;
    }
    return newVelocity;
}
}
