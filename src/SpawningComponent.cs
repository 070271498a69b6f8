/*
 * Sets up a round: one hero at heroSpawnPoint and startingEnemies enemies on a circle of
 * spawnRadius, each given an AIFollowAttackComponent aimed at the other side's prefab tag. A
 * coroutine then keeps spawning enemies at a rate that climbs over time, and LevelController may
 * strip the AI from whichever object the player controls.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[Serializable]
public class SpawningComponent : MonoBehaviour { public int startingEnemies = 1;
public float totalEnemies = 5;
public float enemiesPerSecond = 2;
public float enemiesPerSecond2 = 0.1f;
public float spawnRadius = 30;
public GameObject enemyPrefab;
public GameObject heroPrefab;
public static Vector3 heroSpawnPoint = Vector3.zero;

private int spawnedEnemies;

public virtual void Start()
{
    // This replaces the inspector value of totalEnemies, so the count limit is infinite.
    totalEnemies = Mathf.Infinity;
    SpawnHero();
    foreach (int X in Enumerable.Range(0, startingEnemies))
    {
        SpawnRandomEnemy();
    }
    StartCoroutine(SpawnAndWaitLoop());
}

private System.Collections.IEnumerator SpawnAndWaitLoop()
{
    if (spawnedEnemies < totalEnemies && enemiesPerSecond > 0)
    {
        SpawnRandomEnemy();
        yield return new WaitForSeconds(1 / enemiesPerSecond);
        // The rate grows by enemiesPerSecond2 divided by the current rate: at 2 per second, the
        // wait is 0.5 s and the rate becomes 2.05.
        enemiesPerSecond += 1 / enemiesPerSecond * enemiesPerSecond2;
        StartCoroutine(SpawnAndWaitLoop());
    }
}

public virtual void SpawnHero()
{
    GameObject newHero = Instantiate(heroPrefab, heroSpawnPoint, Quaternion.identity) as GameObject;
    AIFollowAttackComponent controlToRemove = newHero.AddComponent(typeof(AIFollowAttackComponent)) as AIFollowAttackComponent;
    controlToRemove.attackTag = enemyPrefab.tag;
}

public virtual void SpawnRandomEnemy()
{
    GameObject newEnemy = Instantiate(enemyPrefab, RandomPointOnXYCircle(spawnRadius), Quaternion.identity) as GameObject;
    AIFollowAttackComponent newController = newEnemy.AddComponent(typeof(AIFollowAttackComponent)) as AIFollowAttackComponent;
    newController.attackTag = heroPrefab.tag;
    spawnedEnemies++;
}

private Vector3 RandomPointOnXYCircle(float radius)
{
    // A sphere point flattened to z 0, then scaled back out, lands on the circle's edge.
    Vector3 point = UnityEngine.Random.onUnitSphere;
    point.z = 0;
    return Vector3.Normalize(point) * radius;
}

public virtual bool DoneSpawning()
{
    return spawnedEnemies >= totalEnemies;
}
}
