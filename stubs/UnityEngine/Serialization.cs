// Stand-in for the rules of Unity's serializer, shared by Instantiate, AddComponent and JsonUtility:
// which fields are serialized, deep copies for clones, and empty values where a scene load leaves no null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Decides which fields count as serialized, deep-copies them for Instantiate with references
    /// to objects in the copied hierarchy pointed at their copies, and fills null strings, lists,
    /// arrays and [Serializable] objects with empty values. Nesting stops at a depth of 7 in this
    /// stub, where Unity allows 10; past that a copied field gets null or a default struct, and
    /// filling stops.
    /// </summary>
    internal static class Serialization
    {
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Non-static fields, public or [SerializeField], not [NonSerialized] or readonly, of a
        /// serializable type; base-class fields first.</summary>
        public static FieldInfo[] Fields(Type type)
        {
            lock (FieldCache)
            {
                if (FieldCache.TryGetValue(type, out var cached)) return cached;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                            && IsSerializable(f.FieldType, true))
                            list.Add(f);
                return FieldCache[type] = list.ToArray();
            }
        }

        public static Type ElementType(Type t) =>
            t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        public static bool IsSerializable(Type t, bool allowList)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            var e = ElementType(t);
            if (e != null) return allowList && IsSerializable(e, false);
            return IsSerializableObject(t);
        }

        /// <summary>A [Serializable] class or struct of the game (UnityEvents count as such).</summary>
        public static bool IsSerializableObject(Type t) =>
            !t.IsAbstract && !t.IsInterface && !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Delegate).IsAssignableFrom(t)
            && !typeof(Object).IsAssignableFrom(t) && Nullable.GetUnderlyingType(t) == null
            && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            && !(t.Namespace != null && t.Namespace.StartsWith("System"));

        /// <summary>A new instance with its field initializers (uninitialized when there is no parameterless constructor).</summary>
        public static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        /// <summary>Copies the serialized fields of <paramref name="from"/> into <paramref name="to"/> (same type).
        /// References to objects in <paramref name="map"/> point at their copies.</summary>
        public static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth + 1));
        }

        static object Copy(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
                return v is Object o && map.TryGetValue(o, out var m) ? m : v;
            if (t.IsPrimitive || t.IsEnum) return v;
            if (t == typeof(string)) return v ?? "";
            if (depth > MaxDepth) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var e = ElementType(t);
            if (e != null)
            {
                var src = v as IList;
                int n = src?.Count ?? 0;
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(e, n);
                    for (int i = 0; i < n; i++) arr.SetValue(Copy(src[i], e, map, depth + 1), i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++) list.Add(Copy(src[i], e, map, depth + 1));
                return list;
            }
            var copy = Create(t);
            if (v != null) CopyFields(v, copy, map, depth);
            else FillNulls(copy, depth);
            return copy;
        }

        /// <summary>As a scene load: no serialized list, array, string or [Serializable] object left null.</summary>
        public static void FillNulls(object obj, int depth = 0)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    var e = ElementType(t);
                    if (t == typeof(string)) v = "";
                    else if (e != null) v = t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t);
                    else v = Create(t);
                    f.SetValue(obj, v);
                }
                if (IsSerializableObject(t))
                {
                    FillNulls(v, depth + 1);
                    if (t.IsValueType) f.SetValue(obj, v);
                }
            }
        }
    }
}
