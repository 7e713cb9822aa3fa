// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour and
// MonoBehaviour with coroutines and Invoke. Only the members the project calls; the life cycle
// itself is run by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// The type part uses the short type name, such as "GameObject", while Unity prints the
        /// full name with its namespace.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            // Passing a Transform does nothing here, while Unity logs an error saying a Transform
            // cannot be destroyed.
            if (obj is GameObject go) Engine.DestroyObject(go);
            else if (obj is Component c && !(c is Transform)) Engine.RemoveComponent(c);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool inScene = true;
        internal bool dontDestroy;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Engine.Register(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            Attach(rect ? new RectTransform() : new Transform());
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!inScene || destroyed || !activeSelfField) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        /// <summary>
        /// Any string is compared as given, whereas Unity reports an error for a tag that is not
        /// defined.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (c is T t) list.Add(t);
            for (int i = 0; i < go.transform.childCount; i++)
                Collect(go.transform.GetChild(i).gameObject, includeInactive, list);
        }

        /// <summary>Calls the method of that name, public or private, on every behaviour here.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour)
                    Engine.Call(c, methodName, value);
        }

        /// <summary>
        /// An undefined tag simply finds nothing and gives null here, unlike Unity, which throws
        /// for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.Objects)
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, onEnabled, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public new string name { get { return go.name; } set { go.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
        public bool CompareTag(string t) { return go.tag == t; }
    }

    public class Behaviour : Component
    {
        bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (go != null && go.activeInHierarchy && awoken)
                {
                    if (value) Engine.Enable(this); else Engine.Disable(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.stopped = true;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines)
                if (c.owner == this && c.methodName == methodName) c.stopped = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time });
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool stopped, done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
