using System;
using UnityEngine;

[Serializable]
public class TitleScript : MonoBehaviour { 
public GUITexture customTexture;
public string nextScene = "TestScene";
public float delayTime = 2.0f;

private float startTime;

public virtual void Start()
{
    startTime = Time.time;
}

public virtual void OnGUI()
{
    // pixelInset is a struct copy, so the changes are written back to take effect.
    Rect inset = customTexture.pixelInset;
    inset.x = 0;
    inset.y = 0;
    // The texture is stretched over the full screen every GUI pass, following resizes.
    inset.width = Screen.width;
    inset.height = Screen.height;
    customTexture.pixelInset = inset;
}

public virtual void Update()
{
    // Key presses during the first delayTime seconds are ignored so the title cannot be skipped at
    // once.
    if (Time.time - startTime < delayTime)
        return;
    bool keyPressed = Input.anyKeyDown;
    if (keyPressed)
        Application.LoadLevel(nextScene);
}
}
