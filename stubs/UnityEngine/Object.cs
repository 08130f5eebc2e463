// Stand-in for UnityEngine.Object: names, Unity's null for destroyed objects, Destroy at the end of
// the frame, DontDestroyOnLoad, FindObjectOfType and Instantiate with Unity's serialized-field copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            if (other == null)
                return destroyed;
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.destroyPending)
                return;
            obj.destroyPending = true;
            Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Unity's DontDestroyOnLoad works only on root objects, and it warns for any other
            // object; this stub moves the whole root of the given object instead.
            if (go)
                go.transform.root.gameObject.SetScene(Engine.DONT_DESTROY_SCENE);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in Engine.objects.ToList())
            {
                if (go.destroyed || go.sceneName == null || !go.activeInHierarchy)
                    continue;
                if (go is T t)
                    return t;
                foreach (var c in go.components)
                    if (c is T ct && !c.destroyed)
                        return ct;
            }
            return null;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var srcGo = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneHierarchy(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform))
                    Serializer.CopyFields(src, pair.Value, map);
            foreach (var c in map.Values.OfType<Component>())
                Serializer.ApplyDefaults(c);

            clone.transform.SetParent(parent, false);
            clone.SetScene(parent ? parent.gameObject.sceneName : Engine.activeScene);
            Engine.RunAwake(clone);
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.activeSelf = src.activeSelf;
            map[src] = go;
            var st = src.transform;
            var t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localScale = st.localScale;
            t.localRotation = st.localRotation;
            t.sizeDelta = st.sizeDelta;
            t.anchorMin = st.anchorMin;
            t.anchorMax = st.anchorMax;
            foreach (var c in src.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in st.children)
                CloneHierarchy(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }
    }

    /// <summary>
    /// Unity's rules for serialized fields: which fields count, their defaults, and the deep copy
    /// that Instantiate makes.
    /// </summary>
    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var list))
                return list;
            var fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                    if (marked && !f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType))
                        fields.Add(f);
                }
            }
            return cache[type] = fields.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            // Nested arrays and lists, such as an array of arrays or a list of lists, count as
            // serializable here, but Unity's serializer does not serialize them.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t))
                return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsPlainClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
                && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        }

        static object NewInstance(Type t)
        {
            return t.GetConstructor(Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>
        /// Null strings, lists, arrays and [Serializable] classes get "" or a new empty instance,
        /// as Unity's serializer leaves them.
        /// </summary>
        public static void ApplyDefaults(object obj, int depth = 0)
        {
            // Plain-class nesting is filled only eight levels deep here, at depths 0 to 7; Unity's
            // serializer limit is ten levels.
            if (depth > 7)
                return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string))
                        v = "";
                    else if (t.IsArray)
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                        v = Activator.CreateInstance(t);
                    else if (IsPlainClass(t))
                        v = NewInstance(t);
                    f.SetValue(obj, v);
                }
                if (v != null && IsPlainClass(t))
                    ApplyDefaults(v, depth + 1);
            }
        }

        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                        arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var item in l)
                        list.Add(Copy(item, map));
                    return list;
            }
            if (v.GetType().IsValueType)
                return v;
            var copy = NewInstance(v.GetType());
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
