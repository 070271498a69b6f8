/*
 * Plays a random clip from noises, waits a random 1 to 4 seconds, then starts the coroutine again.
 * noises must hold at least one clip, because index 0 of an empty array throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FoxNoiseComponent : MonoBehaviour { public AudioClip[] noises;

public virtual void Start()
{
    StartCoroutine(MakeNoiseAndWaitLoop());
}

private System.Collections.IEnumerator MakeNoiseAndWaitLoop()
{
    int index = UnityEngine.Random.Range(0,noises.Length);
    audio.PlayOneShot(noises[index]);
    yield return new WaitForSeconds(UnityEngine.Random.Range(1f,4f));
    StartCoroutine(MakeNoiseAndWaitLoop());
}
}
