// Stand-in for Unity's engine, written for this project: animation, sound, GUI and the log. Art is
// blank and the speaker is a printed line.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Component
    {
        [NonSerialized] readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public int GetInteger(string name) { return integers.TryGetValue(name, out int value) ? value : 0; }

        public void SetInteger(string name, int value) { integers[name] = value; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + clip.name); }
    }

    public class GUITexture : Component
    {
        public Rect pixelInset;
    }

    public struct Rect
    {
        public float x, y, width, height;
    }

    public static class Screen
    {
        public static int width => 800;
        public static int height => 600;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
