// Stand-in for Unity's Instantiate copying. Not Unity: copies a hierarchy and the fields Unity would
// serialize (public or [SerializeField], [Serializable] types, arrays and lists); references to
// objects inside the copied hierarchy point at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Assembly StubAssembly = typeof(Object).Assembly;

        public static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = CreateCopies(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
                else if (pair.Key is Transform t)
                {
                    var ct = (Transform)pair.Value;
                    ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
                    if (t is RectTransform rt && ct is RectTransform crt) { crt.sizeDelta = rt.sizeDelta; crt.pivot = rt.pivot; crt.anchorMin = rt.anchorMin; crt.anchorMax = rt.anchorMax; }
                }
            return copy;
        }

        private static GameObject CreateCopies(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var t = (Transform)Activator.CreateInstance(source.transform.GetType(), true);
            var go = new GameObject(source.name, t) { layer = source.layer, tag = source.tag };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            map[source.transform] = t;
            if (parent != null) t.SetParentRaw(parent);
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.AttachTo(go);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                CreateCopies(child.gameObject, t, map);
            return go;
        }

        public static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                bool stub = type.Assembly == StubAssembly;
                foreach (var f in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized) continue;
                    if (!stub && !IsSerialized(f)) continue;
                    var value = f.GetValue(source);
                    if (!stub && !Serializable(f.FieldType)) continue;
                    f.SetValue(target, CloneValue(value, map, stub));
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Nested collections such as List<List<int>> or int[][] pass this check and are copied
            // here, while Unity serializes no list or array whose elements are lists or arrays, so
            // its copy does not carry such fields over.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == StubAssembly) return true;
            return t.IsSerializable || t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map, bool stub)
        {
            switch (value)
            {
                // A null field stays null in the copy here, while Unity's serialization fills a
                // null field of a [Serializable] class, array or list type with a new empty value.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Delegate d: return Remap(d, map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CloneValue(a.GetValue(i), map, stub), i);
                    return arr;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CloneValue(item, map, stub));
                return list;
            }
            if (type.Assembly == StubAssembly && type.IsValueType) return value;
            if (stub && !type.IsValueType && type.Assembly != StubAssembly) return value;
            object copy = type.IsValueType ? Activator.CreateInstance(type) : CreateObject(type);
            if (copy == null) return value;
            CopyFields(value, copy, map);
            return copy;
        }

        /// <summary>A listener on an object inside the copied hierarchy calls the copy, as Unity's persistent listeners do.</summary>
        private static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (var call in d.GetInvocationList())
                result = Delegate.Combine(result, call.Target is Object o && map.TryGetValue(o, out var copy)
                    ? Delegate.CreateDelegate(call.GetType(), copy, call.Method) : call);
            return result;
        }

        private static object CreateObject(Type type)
        {
            try { return Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
        }
    }
}
