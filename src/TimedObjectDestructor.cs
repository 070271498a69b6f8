using System;
using UnityEngine;

// A utility class to destroy an object after a delay.
// Detach children: Use this if you have child objects that also have particle emitters, 
// but you want them to be able to finish emitting particles before being destroyed.
[Serializable]
public class TimedObjectDestructor : MonoBehaviour { public float timeOut = 1.0f;
public bool detachChildren = false;

public virtual void Awake()
{
    // Invoke schedules DestroyNow once, timeOut seconds after the object wakes; changing timeOut
    // later has no effect on this call.
    Invoke("DestroyNow", timeOut);
}

public virtual void DestroyNow()
{
    if (detachChildren)
    {
        // Detached children keep existing after this object goes, so their emitters can finish on
        // their own.
        transform.DetachChildren();
    }
    DestroyObject(gameObject);
}
}
