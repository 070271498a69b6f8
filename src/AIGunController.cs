using System;
using UnityEngine;

[Serializable]
public class AIGunController : MonoBehaviour { public Transform gun;
private string attackTag = "Fox";

public virtual void Awake()
{
    // Until a target is found, the gun faces positive X with forward as up, matching the XY play
    // plane.
    Vector3 pointToLookAt = Vector3.right+transform.position;
    transform.LookAt(pointToLookAt, Vector3.forward);
}

public virtual void Update()
{
    GameObject attack = FindAttack();
    // With no target the gun keeps its last aim.
    if (attack)
        transform.LookAt(attack.transform.position, Vector3.forward);
}

private GameObject FindAttack()
{
    GameObject closestAttack = null;
    float distanceToNewAttack = Mathf.Infinity;
    float distanceBetween;
    // Only objects tagged with the fixed attackTag value are considered.
    foreach (GameObject foundAttack in GameObject.FindGameObjectsWithTag(attackTag))
    {
        distanceBetween = Vector3.Distance(transform.position, foundAttack.transform.position);
        if (distanceBetween < distanceToNewAttack && foundAttack != gameObject)
        {
        closestAttack = foundAttack;
        distanceToNewAttack = distanceBetween;
        }
    }
    return closestAttack;
}
}
