// Stand-in for Unity's engine, written for this project: objects, game objects and components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        public string name;
        internal bool destroyed;

        internal virtual bool Gone => destroyed;

        public int GetInstanceID() { return id; }

        public override string ToString() { return name; }

        public static implicit operator bool(Object o) { return (object)o != null && !o.Gone; }

        // As in the engine, objects go at the end of the frame.
        public static void Destroy(Object o) { Engine.doomed.Add(o); }

        public static void DestroyObject(Object o) { Destroy(o); }

        public static Object Instantiate(Object original) { return Instantiate(original, copy => { }); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Instantiate(original, copy => { copy.position = position; copy.rotation = rotation; });
        }

        static Object Instantiate(Object original, Action<Transform> place)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = source.Copy(null);
            place(copy.transform);
            // The copy is always switched on here, unlike Unity, where a clone keeps the
            // original's active state. This is what lets an inactive prefab give live copies.
            copy.active = true;
            return original is Component part ? copy.components[source.components.IndexOf(part)] : copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool active
        {
            get { return activeSelf; }
            set { activeSelf = value; Wake(); }
        }

        // Active in the hierarchy: an object under an inactive parent (a prefab's child) is out of play.
        internal bool Live => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.Live);

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(need.type) == null)
                    AddComponent(need.type);
            }
            Component part = (Component)Activator.CreateInstance(type);
            part.gameObject = this;
            components.Add(part);
            Wake();
            return part;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag no object uses gives an empty array here, whereas Unity throws for a tag that
            // is not defined in its tag list.
            return Engine.objects.Where(o => o.Live && o.tag == tag).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        internal void Wake()
        {
            if (!Live)
                return;
            for (int i = 0; i < components.Count; i++)
            {
                if (!components[i].awake)
                {
                    components[i].awake = true;
                    Engine.Send(components[i], "Awake");
                }
            }
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.Wake();
        }

        // The copy takes every field but those marked NonSerialized; a field pointing elsewhere keeps
        // pointing there.
        internal GameObject Copy(Transform parent)
        {
            // The copy keeps the original's name, unlike Unity, which adds "(Clone)" to it.
            GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.parent = parent;
            for (int i = 0; i < components.Count; i++)
            {
                Component part = i == 0 ? copy.transform : (Component)Activator.CreateInstance(components[i].GetType());
                for (Type type = part.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Private fields without NonSerialized are copied too, unlike Unity, which
                        // clones only serialized fields.
                        if ((field.Attributes & FieldAttributes.NotSerialized) == 0)
                            field.SetValue(part, field.GetValue(components[i]));
                    }
                }
                if (i > 0)
                {
                    part.gameObject = copy;
                    copy.components.Add(part);
                }
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awake, started;

        internal override bool Gone => destroyed || gameObject.destroyed;

        internal bool Live => !destroyed && gameObject.Live;

        public Transform transform => gameObject.transform;

        public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));

        public bool active
        {
            get { return gameObject.active; }
            set { gameObject.active = value; }
        }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type type) { this.type = type; }
    }
}
