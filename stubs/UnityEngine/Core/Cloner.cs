// Part of the engine stand-in (engine not rebuilt): Instantiate as the engine does it — a deep copy of a GameObject tree
// with its components' serialized fields, references into the copied tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>As the engine's serializer does for a new script: null serialized strings, lists, arrays and serializable classes get empty values.</summary>
        public static void FillDefaults(object target)
        {
            FillDefaults(target, 0);
        }

        private static void FillDefaults(object target, int depth)
        {
            for (var type = target.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(field) || field.GetValue(target) != null || field.IsDefined(typeof(SerializeReference), false))
                        continue;
                    var fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                        field.SetValue(target, "");
                    else if (fieldType.IsArray)
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    else if (depth < 10 && fieldType.IsClass && fieldType.IsSerializable && !fieldType.IsAbstract && !typeof(Object).IsAssignableFrom(fieldType)
                             && !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(fieldType);
                        FillDefaults(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
        }

        public static bool IsSerialized(FieldInfo field)
        {
            return !field.IsNotSerialized && !field.IsInitOnly && !field.IsStatic
                   && (field.IsPublic || field.IsDefined(typeof(SerializeField), false) || field.IsDefined(typeof(SerializeReference), false));
        }
    }

    internal static class Cloner
    {
        private static readonly object Skip = new object();
        private static readonly Type[] EngineOwned = { typeof(Object), typeof(Component), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        public static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> placement)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>();
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = null;
            Engine.Build(() =>
            {
                clone = CloneTree(source, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map, 0);
                clone.name = source.name + "(Clone)";
                var t = clone.transform;
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
                if (parent != null)
                    t.SetParent(parent, worldSpace || placement != null);
                if (placement != null)
                {
                    t.position = placement.Item1;
                    t.rotation = placement.Item2;
                }
            });
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            map[source.transform] = go.transform;
            go.tag = source.tag;
            go.layer = source.layer;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.ToArray())
                if (!(component is Transform) && !component.destroyed)
                    map[component] = go.AddComponent(component.GetType());
            foreach (var child in source.transform.children.ToArray())
            {
                var copy = CloneTree(child.gameObject, map);
                copy.transform.SetParent(go.transform, false);
            }
            go.SetActive(source.activeSelf);
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            for (var type = source.GetType(); type != null && type != typeof(object) && !EngineOwned.Contains(type); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsNotSerialized)
                        continue;
                    if (!engineType && !Serializer.IsSerialized(field))
                        continue;
                    var value = CopyValue(field.GetValue(source), engineType, map, depth);
                    if (value != Skip)
                        field.SetValue(target, value);
                }
            }
        }

        private static object CopyValue(object value, bool engineType, Dictionary<object, object> map, int depth)
        {
            if (value == null)
                return null;
            var obj = value as Object;
            if (obj != null)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
                return value;
            var del = value as Delegate;
            if (del != null)
                return engineType ? Remap(del, map) : Skip;
            if (depth > 10)
                return Skip;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    var item = CopyValue(array.GetValue(i), engineType, map, depth + 1);
                    if (item != Skip)
                        copy.SetValue(item, i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var element in (IList)value)
                {
                    var item = CopyValue(element, engineType, map, depth + 1);
                    copy.Add(item == Skip ? null : item);
                }
                return copy;
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
                return value;
            // A [Serializable] type that the engine's serializer does not support, such as
            // Dictionary, lands here. The clone gets a new instance that copies only fields
            // passing Serializer.IsSerialized, and a Dictionary has none of those, so a public
            // Dictionary field comes out empty here. Unity does not serialize dictionaries and
            // leaves the clone's field as its constructor set it.
            if (type.IsSerializable)
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return engineType ? value : Skip;
        }

        private static Delegate Remap(Delegate del, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var single in del.GetInvocationList())
            {
                object target;
                var copy = single.Target != null && map.TryGetValue(single.Target, out target)
                    ? Delegate.CreateDelegate(single.GetType(), target, single.Method)
                    : single;
                result = Delegate.Combine(result, copy);
            }
            return result;
        }
    }
}
