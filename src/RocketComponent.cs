/*
 * Flies a rocket forward with a velocity that grows by acceleration each frame and removes it by a
 * distance estimated from its age. On any trigger contact it spawns explosionPrefab and hurts each
 * LivingComponent within damageRadius except chickens.
 */
using System;
using UnityEngine;

[Serializable]
public class RocketComponent : MonoBehaviour { public float damage = 10;
public float damageRadius = 5;
public float startSpeed = 3;
public float maxSpeed = 5;
public float maxDistance = 100.0f;
public float acceleration = 9.8f;

private Vector3 velocity;
private float birthTime;
public Transform explosionPrefab;

// Use this for initialization
public virtual void Start()
{
    Vector3 speedVector = startSpeed * Vector3.forward;
    transform.Translate(speedVector * Time.deltaTime);
    birthTime = Time.time;
}

// Update is called once per frame
public virtual void Update()
{
    velocity += acceleration * Time.deltaTime * Vector3.forward;
    transform.Translate(velocity * Time.deltaTime);
    // Uses the constant-acceleration distance, half of a times t squared; with 9.8 and a limit of
    // 100, the rocket is removed after about 4.5 seconds.
    float distanceTraveled = Mathf.Pow(Time.time - birthTime, 2)*0.5f*acceleration;
    if (distanceTraveled > maxDistance)
    {
        Destroy(gameObject);
    }
}

public virtual void OnTriggerEnter(Collider collider)
{
    Instantiate(explosionPrefab, transform.position, Quaternion.identity);
    Destroy(gameObject);
    // Destroy takes effect only after the frame, so the position is still valid for the blast
    // query.
    Collider[] hits = Physics.OverlapSphere(transform.position, damageRadius);
    foreach(Collider hit in hits)
    {
        if (hit.gameObject.tag == "Chicken")
            continue;
        LivingComponent victim = (LivingComponent)hit.gameObject.GetComponent(typeof(LivingComponent));
        if (victim)
        {
                victim.Hurt(damage);
            Debug.Log("Rocket Damage!");
        }        
    }
}
}
