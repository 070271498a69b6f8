// Stand-in for Unity's engine, written for this project: behaviours, coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        // Runs to its first yield at once; a WaitForSeconds resumes it that much game time later.
        public void StartCoroutine(IEnumerator routine) { Engine.Run(this, routine); }

        public void Invoke(string methodName, float time) { StartCoroutine(Later(methodName, time)); }

        public static void print(object message) { Debug.Log(message); }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
