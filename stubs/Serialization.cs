// Stand-in for the Unity engine (not Unity's code): what Unity's serializer does for the game:
// Instantiate's copy, the empty lists and values that a new component gets, and JsonUtility,
// which hands on to Newtonsoft.Json (fields only, as JsonUtility writes them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        // Public and [SerializeField] fields, not static, readonly, [NonSerialized] or delegates.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        private static bool IsData(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsEnum
                && !typeof(Object).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true;
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // A serialized list, array or [Serializable] value is never null.
        internal static void Fill(object target)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (t.IsArray)
                {
                    value ??= Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (IsList(t))
                {
                    value ??= Activator.CreateInstance(t);
                }
                else if (IsData(t))
                {
                    value ??= t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : RuntimeHelpers.GetUninitializedObject(t);
                    Fill(value);
                }
                else
                {
                    continue;
                }
                f.SetValue(target, value);
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent, (Vector3 position, Quaternion rotation)? world)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            Engine.hold++;
            try
            {
                copy = CopyTree(original, parent, map);
                copy.name = original.name + "(Clone)";
                if (world != null)
                {
                    copy.transform.position = world.Value.position;
                    copy.transform.rotation = world.Value.rotation;
                }
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component from && from is not Transform)
                    {
                        foreach (FieldInfo f in Fields(from.GetType()))
                        {
                            f.SetValue(pair.Value, Copy(f.GetValue(from), map));
                        }
                    }
                }
            }
            finally
            {
                Engine.hold--;
            }
            Engine.Awaken(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }
            foreach (Transform child in original.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        // Objects inside the copied tree point to the copies; lists, arrays and data are copied.
        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                // Listeners added with AddListener are carried over to the copy and retargeted
                // through map, whereas Unity does not serialize such runtime listeners, so the
                // event on a copy made by Instantiate has none of them.
                case UnityEvent e:
                    return e.Copy(map);
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        newArray.SetValue(Copy(array.GetValue(i), map), i);
                    }
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(Copy(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (!IsData(type))
            {
                // Values of other types, such as a Dictionary field or a class without
                // [Serializable], are handed over as the same reference, so original and copy
                // share it, whereas Unity does not serialize them and the copy keeps what the new
                // component's own field initializer gives.
                return value;
            }
            object data = RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
            {
                f.SetValue(data, Copy(f.GetValue(value), map));
            }
            return data;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// Newtonsoft writes a top-level list or array as a JSON array, while Unity's JsonUtility
        /// does not support those as the top-level value and writes "{}" for them.
        /// </summary>
        public static string ToJson(object obj) => JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        private class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Serializer.Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
