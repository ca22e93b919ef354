// Stand-in for UnityEngine.Resources (engine not rebuilt): returns what the host registered under a path;
// a missing sprite, texture or audio clip is a blank placeholder, a missing prefab is null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Host side: makes an asset loadable under a path.</summary>
        public static void Register(string path, Object asset)
        {
            _assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (_assets.TryGetValue(path, out asset) && asset)
            {
                if (type.IsInstanceOfType(asset))
                    return asset;
                var go = asset as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type))
                    return go.GetComponent(type);
            }
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(AudioClip))
                return Placeholder(path, type);
            return null;
        }

        private static Object Placeholder(string path, Type type)
        {
            var name = path.Substring(path.LastIndexOf('/') + 1);
            Object blank;
            if (type == typeof(Texture2D))
                blank = new Texture2D(1, 1);
            else if (type == typeof(Sprite))
                blank = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            else
                blank = (Object)Activator.CreateInstance(type, true);
            // A new blank is made on each call and is not stored, so two loads of one missing path
            // give two distinct objects.
            blank.name = name;
            return blank;
        }

        internal static void ResetState()
        {
            _assets.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            return instance;
        }
    }
}
