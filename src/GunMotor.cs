using System;
using UnityEngine;

[Serializable]
public class GunMotor : MonoBehaviour { public virtual void Start()
{
}

// Update is called once per frame
public virtual void Update()
{
}
}
