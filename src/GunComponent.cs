/*
 * Fires copies of the seed object every spawnPeriod seconds of level time. The template is
 * deactivated at start, and each clone is activated and placed at this object's position and
 * facing.
 */
using System;
using UnityEngine;

[Serializable]
public class GunComponent : MonoBehaviour { public float spawnPeriod = 0.5f;
public Transform seed;
private float timeLastSpawned;
public bool stopped = false;

public virtual void Start()
{
    seed.active = false;
}

public virtual void Update()
{
    if(stopped == true)
        return;
    float timeSinceLevelLoad = Time.timeSinceLevelLoad;
    // timeLastSpawned starts at 0, so the first shot comes after spawnPeriod.
    if (timeSinceLevelLoad - timeLastSpawned > spawnPeriod)
    {
        timeLastSpawned = timeSinceLevelLoad;
        Spawn();
    }
}

public virtual void Spawn()
{
    Transform projectile = (Transform)Instantiate(seed.transform);
    projectile.active = true;
    projectile.position = transform.position;
    projectile.forward = transform.forward;
}

// Stop shooting, but remain
public virtual void Stop()
{
    stopped = true;
}
}
