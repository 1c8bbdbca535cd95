// Stand-in for Unity's serializer: the values a new component gets, the field copy of Instantiate,
// and JsonUtility (reading JSON through System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly object Skip = new object();

        /** The fields Unity serializes: public or [SerializeField] ones, and the engine's own state. */
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly))
                        yield return f;
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsSerializable && !typeof(Object).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /** What Unity's serializer gives a new component: empty arrays, lists, strings and serializable classes. */
        internal static void ApplyDefaults(object o, int depth = 0)
        {
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsSZArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (IsList(t)) f.SetValue(o, Activator.CreateInstance(t));
                else if (IsSerializableClass(t) && depth < 7)
                {
                    var value = Activator.CreateInstance(t);
                    ApplyDefaults(value, depth + 1);
                    f.SetValue(o, value);
                }
            }
        }

        /** Copies the serialized fields; references into the copied tree point at the copies. */
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                var value = Copy(f.GetValue(from), map);
                if (value != Skip) f.SetValue(to, value);
            }
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: case ValueType _: case Delegate _: return v;
                case Array a when a.GetType().IsSZArray:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
            }
            var type = v.GetType();
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(Copy(item, map));
                return list;
            }
            if (!IsSerializableClass(type)) return Skip;
            var copy = Activator.CreateInstance(type);
            CopyFields(v, copy, map);
            return copy;
        }

        internal static object FromJson(JsonElement e, Type t, object target)
        {
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray || IsList(t))
            {
                var itemType = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(item => FromJson(item, itemType, null)).ToArray();
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                foreach (var item in items) list.Add(item);
                if (!t.IsArray) return list;
                var array = Array.CreateInstance(itemType, items.Length);
                list.CopyTo(array, 0);
                return array;
            }
            target = target ?? Activator.CreateInstance(t);
            // Only public fields are read from the JSON here, so a private field marked
            // [SerializeField] keeps its old value. Unity's JsonUtility fills those fields too.
            foreach (var f in Fields(t))
                if (f.IsPublic && e.TryGetProperty(f.Name, out var value))
                    f.SetValue(target, FromJson(value, f.FieldType, f.GetValue(target)));
            return target;
        }
    }

    public static class JsonUtility
    {
        /** Sets the object's public fields from the JSON text; fields it doesn't name keep their values. */
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json))
                Serialization.FromJson(doc.RootElement, objectToOverwrite.GetType(), objectToOverwrite);
        }
    }
}
