// Stand-in for Unity's UnityEngine (Instantiate: cloning by serialized fields), written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate. A GameObject is cloned with its whole hierarchy; every component is a new instance whose
    /// serialized fields (public or [SerializeField], not [NonSerialized], not static or readonly) are copied:
    /// lists, arrays and [Serializable] classes deeply, references into the cloned hierarchy remapped to the clones,
    /// other Unity objects (assets) kept. Fields that are not serialized keep the values the constructor gave them.
    /// </summary>
    internal static class Cloning
    {
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool keepLocal, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceRoot == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(sourceRoot, null, map, pairs);
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            root.name = sourceRoot.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParentRaw(parent);
            }
            if (!keepLocal)
            {
                root.transform.position = position ?? sourceRoot.transform.position;
                root.transform.rotation = rotation ?? sourceRoot.transform.rotation;
            }
            Runtime.Refresh(root);
            return (Object)map[original];
        }

        /// <summary>Builds the clone's objects, transforms and empty components, with no messages.</summary>
        private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                Component cc = c is Transform ? copy.transform : copy.AttachRaw(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            copy.transform.SetParentRaw(parent);
            foreach (Transform child in source.transform.children)
            {
                CloneObject(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        private static bool IsSerialized(FieldInfo field)
        {
            if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute)))
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializableType(field.FieldType);
        }

        private static bool IsSerializableType(Type type)
        {
            if (type.IsArray)
            {
                // A jagged array passes this test when its inner array type does, so it is copied
                // deeply here; Unity does not serialize jagged arrays, so it copies no such field.
                return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A list of lists passes as well and is copied here; Unity does not serialize
                // nested containers, so it copies no such field.
                return IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.IsGenericTypeDefinition)
            {
                return false;
            }
            // structs and [Serializable] classes of the game or of Unity; .NET's own types (Dictionary ...) are not serialized
            return type.Assembly != typeof(object).Assembly && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false));
        }

        /// <summary>Copies the serialized fields declared on the object's class and its bases.</summary>
        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(field))
                    {
                        field.SetValue(target, CopyValue(field.GetValue(source), map, depth));
                    }
                }
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                // A null field stays null in the clone here. For a field whose type is a
                // [Serializable] class, without SerializeReference, Unity keeps no null and gives
                // the clone a new instance instead.
                return null;
            }
            if (value is Object unityObject)
            {
                return map.TryGetValue(unityObject, out object mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (depth >= MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            // a [Serializable] class: a new instance (its constructor runs), then its serialized fields
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }
    }
}
