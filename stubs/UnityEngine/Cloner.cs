// Stand-in for the Unity engine (UnityEngine): Object.Instantiate. Clones a hierarchy with its
// components as the engine does: serialized fields (public or [SerializeField]) are copied,
// references into the original's hierarchy point at the clone's counterparts, and the clone wakes
// if it is active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            // An original that is neither a GameObject nor a Component fails here with a
            // NullReferenceException, unlike Unity, which also clones other objects such as a
            // ScriptableObject.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<Component>();
            GameObject clone = CloneTree(source, null, map, made);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, from.GetType(), map);
            clone.transform.position = position ?? source.transform.position;
            clone.transform.rotation = rotation ?? source.transform.rotation;
            foreach (Component c in made) Engine.ComponentAdded(c);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> made)
        {
            GameObject go = new GameObject(source.name, source.transform is RectTransform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfField = source.activeSelfField;
            Engine.objects.Add(go);
            map[source] = go;
            map[source.transform] = go.transform;
            made.Add(go.transform);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                made.Add(copy);
            }
            for (int i = 0; i < source.transform.childCount; i++)
                CloneTree(source.transform.GetChild(i).gameObject, go.transform, map, made);
            return go;
        }

        static bool IsEngineType(Type t)
        {
            string ns = t.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("UnityStandardAssets");
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || value is string) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsSerializable)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(value, copy, t, map);
                return copy;
            }
            // An object of a class not marked Serializable is shared, so the clone's field gets
            // the original's own instance, whereas Unity does not serialize such a field and the
            // clone keeps what its own field initializer gives.
            return value;
        }
    }
}
