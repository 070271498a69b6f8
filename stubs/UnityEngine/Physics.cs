// Stand-in for Unity's engine, written for this project: sphere colliders and queries, with no
// collision response.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal bool Touches(Vector3 center, float otherRadius)
        {
            return Vector3.Distance(transform.position, center) <= radius + otherRadius;
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Move shifts the position with no collision or sliding, unlike Unity's
        /// CharacterController, which is stopped by colliders.
        /// </summary>
        public void Move(Vector3 motion) { transform.position += motion; }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
        {
            Vector3 d = Vector3.Normalize(direction);
            if (d.sqrMagnitude == 0)
                return new RaycastHit[0];
            return Engine.Colliders().Where(c =>
            {
                Vector3 toCenter = c.transform.position - origin;
                float along = Math.Clamp(toCenter.x * d.x + toCenter.y * d.y + toCenter.z * d.z, 0, distance);
                return c.Touches(origin + d * along, 0);
            }).Select(c => new RaycastHit { collider = c }).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 center, float radius)
        {
            return Engine.Colliders().Where(c => c.Touches(center, radius)).ToArray();
        }
    }
}
