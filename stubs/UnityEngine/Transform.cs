// Stand-in for Unity's engine, written for this project: the transform hierarchy and rotations.
using System;
using System.Collections.Generic;
using Num = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Holds no scale, unlike Unity's Transform, so a new parent keeps only position and rotation.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        internal Num.Quaternion localRotation = Num.Quaternion.Identity;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        // As in the engine, a new parent leaves the object where it is in the world.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 keptPosition = position;
                Quaternion keptRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = keptPosition;
                rotation = keptRotation;
            }
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation.Rotate(localPosition); }
            set { localPosition = parent == null ? value : parent.rotation.Inverse().Rotate(value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? new Quaternion(localRotation) : new Quaternion(parent.rotation.q * localRotation); }
            set { localRotation = parent == null ? value.q : parent.rotation.Inverse().q * value.q; }
        }

        public Vector3 forward
        {
            get { return rotation.Rotate(Vector3.forward); }
            set { Look(value, Vector3.up); }
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { Look(worldPosition - position, worldUp); }

        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }

        public void Translate(Vector3 translation) { position += rotation.Rotate(translation); }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray())
                child.parent = null;
        }

        // A zero direction keeps the rotation.
        void Look(Vector3 direction, Vector3 worldUp)
        {
            if (direction.sqrMagnitude > 0)
                rotation = Quaternion.LookRotation(direction, worldUp);
        }
    }

    public struct Quaternion
    {
        internal Num.Quaternion q;

        internal Quaternion(Num.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

        internal Vector3 Rotate(Vector3 v) { return Vector3.From(Num.Vector3.Transform(v.ToNumerics(), q)); }

        internal Quaternion Inverse() { return new Quaternion(Num.Quaternion.Inverse(q)); }

        // Turns +Z to forward and +Y toward up; with forward along up any side axis serves, so no NaN.
        internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            Num.Vector3 f = Num.Vector3.Normalize(forward.ToNumerics());
            Num.Vector3 right = Num.Vector3.Cross(up.ToNumerics(), f);
            if (right.LengthSquared() < 1e-12f)
                right = Num.Vector3.Cross(Math.Abs(f.Z) < 0.9f ? Num.Vector3.UnitZ : Num.Vector3.UnitX, f);
            right = Num.Vector3.Normalize(right);
            Num.Vector3 u = Num.Vector3.Cross(f, right);
            return new Quaternion(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(
                right.X, right.Y, right.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }
    }
}
