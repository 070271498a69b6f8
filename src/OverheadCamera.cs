/*
 * Each frame after movement, puts the camera at the target's x and y with z set to hoverHeight and
 * aims it at the target; it does nothing while target is unset.
 */
using System;
using UnityEngine;

[Serializable]
public class OverheadCamera : MonoBehaviour { public Transform target;
public float hoverHeight = 10.0f;
public static Vector3 up = Vector3.up;

public virtual void LateUpdate()
{
    if (!target)
        return;
    transform.position = target.position;
    Vector3 position = transform.position;
    position.z = hoverHeight;
    transform.position = position;
    transform.LookAt(target, up);
}
}
