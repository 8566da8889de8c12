// Stand-in for the game engine's Instantiate: copies a GameObject hierarchy (each component's
// serialized fields: public or [SerializeField], with references inside the hierarchy pointed at
// the copies) or a ScriptableObject (serialized fields copied, the rest freshly initialized).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<object, object>());
                copy.name = so.name + "(Clone)";
                return (T)(object)copy;
            }
            var sourceRoot = original as GameObject ?? ((Component)(Object)original).owner;
            var map = new Dictionary<object, object>();
            bool was = Engine.buildingAsset;
            Engine.buildingAsset = false;
            GameObject root;
            try { root = CloneTree(sourceRoot, map); }
            finally { Engine.buildingAsset = was; }
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            root.name = sourceRoot.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, false);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (!Engine.deferAwake && root.activeInHierarchy) Engine.Activate(root);
            return original is GameObject ? (T)(object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, m_Active = source.m_Active };
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
                if (!c.destroyed) map[c] = go.AddComponentInternal(c.GetType());
            foreach (var child in source.transform.children)
                CloneTree(child.owner, map).transform.SetParent(go.transform, false);
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType()) && !t.GetElementType().IsArray;
            // A list whose elements are lists or arrays passes this check, so such fields get
            // copied here, whereas Unity's serializer does not copy nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.IsSerializable;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        static object CloneValue(object value, Dictionary<object, object> map)
        {
            // A null field of a serializable class type stays null in this copy, whereas Unity's
            // serializer cannot keep null there and gives the copy a new default instance.
            if (value == null) return null;
            var t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CloneValue(item, map));
                return copy;
            }
            var clone = t.IsValueType ? value : Activator.CreateInstance(t, true);
            if (t.IsValueType) clone = RuntimeCopy(value);
            CopyFields(value, clone, map);
            return clone;
        }

        static object RuntimeCopy(object boxed)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(boxed, null);
        }
    }
}
