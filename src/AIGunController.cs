/*
 * Turns this object to face the nearest object tagged "Fox", using the same nearest-object scan as
 * the follow AI but only rotating, never moving or firing.
 */
using System;
using UnityEngine;

[Serializable]
public class AIGunController : MonoBehaviour { public Transform gun;
private string attackTag = "Fox";

public virtual void Awake()
{
    Vector3 pointToLookAt = Vector3.right+transform.position;
    // It starts aimed along world +x, and world forward as the up hint keeps the rotation within
    // the XY play plane.
    transform.LookAt(pointToLookAt, Vector3.forward);
}

public virtual void Update()
{
    GameObject target = FindClosestTarget();
    if (target)
        transform.LookAt(target.transform.position, Vector3.forward);
}

private GameObject FindClosestTarget()
{
    GameObject closestTarget = null;
    float distanceToClosestTarget = Mathf.Infinity;
    float distanceBetween;
    foreach (GameObject foundTarget in GameObject.FindGameObjectsWithTag(attackTag))
    {
        distanceBetween = Vector3.Distance(transform.position, foundTarget.transform.position);
        if (distanceBetween < distanceToClosestTarget && foundTarget != gameObject)
        {
        closestTarget = foundTarget;
        distanceToClosestTarget = distanceBetween;
        }
    }
    return closestTarget;
}
}
