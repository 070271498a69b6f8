/*
 * Aims this object along the direction given by the GunHorizontal and GunVertical axes, starting
 * pointed at world +x.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerGunController : MonoBehaviour { public Transform gun;

public virtual void Awake()
{
    Vector3 pointToLookAt = Vector3.right+transform.position;
    transform.LookAt(pointToLookAt, Vector3.up);
}

public virtual void Update()
{
    if (Input.GetAxis("GunHorizontal") != 0) print ("Input: " + Input.GetAxis("GunHorizontal"));
    Vector3 input = new Vector3(Input.GetAxis("GunHorizontal"), Input.GetAxis("GunVertical"), 0);
    // Inputs shorter than 0.2 are ignored, so the aim keeps its last direction while the stick
    // rests.
    if (input.magnitude < 0.2)
    {
        return;
    }
    
    transform.LookAt(Vector3.Normalize(input)+transform.position, Vector3.forward);
}

}
