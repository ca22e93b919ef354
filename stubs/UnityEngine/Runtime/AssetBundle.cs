// Stand-in for UnityEngine.AssetBundle and UnityEngine.AssetBundleManifest (engine not rebuilt): a bundle is the
// downloaded or stored bytes, read as UTF-8 JSON. Format of a bundle file (any JSON object is a valid, empty bundle):
//   {
//     "manifest": {                                   // only in the manifest bundle; LoadAsset<AssetBundleManifest>("AssetBundleManifest")
//       "<bundle name>": { "hash": "<up to 32 hex digits>", "dependencies": [ "<bundle name>", ... ] },
//       ...
//     }
//   }
// Scenes and other assets are not carried in bundles: the host registers scenes by name with the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private AssetBundleManifest manifest;
        private bool unloaded;

        private AssetBundle()
        {
        }

        /// <summary>The bundle in the file, or null when the file is missing or is not a bundle.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            var bundle = FromBytes(File.ReadAllBytes(path));
            if (bundle != null)
            {
                bundle.name = Path.GetFileName(path);
            }
            return bundle;
        }

        /// <summary>The manifest for LoadAsset&lt;AssetBundleManifest&gt;("AssetBundleManifest") on a manifest bundle;
        /// null for any other asset (bundles carry no other assets here) and after Unload.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (unloaded || manifest == null || !typeof(T).IsAssignableFrom(typeof(AssetBundleManifest))
                || !string.Equals(name, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return (T)(Object)manifest;
        }

        /// <summary>Frees the bundle; assets already taken from it stay usable unless unloadAllLoadedObjects.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects && manifest != null)
            {
                manifest.Clear();
            }
            manifest = null;
        }

        /// <summary>Reads bundle bytes; null when they are not a JSON object of the format above.</summary>
        internal static AssetBundle FromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return null;
            }
            try
            {
                using (var document = JsonDocument.Parse(bytes))
                {
                    var root = document.RootElement;
                    if (root.ValueKind != JsonValueKind.Object)
                    {
                        return null;
                    }
                    var bundle = new AssetBundle();
                    JsonElement manifestElement;
                    if (root.TryGetProperty("manifest", out manifestElement))
                    {
                        bundle.manifest = AssetBundleManifest.Read(manifestElement);
                    }
                    return bundle;
                }
            }
            catch (JsonException)
            {
                return null;
            }
            catch (InvalidOperationException)
            {
                // A member of the wrong JSON kind.
                return null;
            }
        }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, Hash128> hashes = new Dictionary<string, Hash128>();
        private readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

        private AssetBundleManifest()
        {
            name = "AssetBundleManifest";
        }

        /// <summary>Every bundle the named bundle needs, directly or through others; empty for an unknown name.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var pending = new Stack<string>();
            pending.Push(assetBundleName);
            while (pending.Count > 0)
            {
                string[] direct;
                if (!dependencies.TryGetValue(pending.Pop(), out direct))
                {
                    continue;
                }
                foreach (var dependency in direct)
                {
                    if (dependency != assetBundleName && !result.Contains(dependency))
                    {
                        result.Add(dependency);
                        pending.Push(dependency);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>The hash the manifest gives the bundle; all zero for an unknown name.</summary>
        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 hash;
            return hashes.TryGetValue(assetBundleName, out hash) ? hash : new Hash128();
        }

        internal void Clear()
        {
            hashes.Clear();
            dependencies.Clear();
        }

        internal static AssetBundleManifest Read(JsonElement element)
        {
            var manifest = new AssetBundleManifest();
            foreach (var entry in element.EnumerateObject())
            {
                JsonElement value;
                if (entry.Value.TryGetProperty("hash", out value))
                {
                    manifest.hashes[entry.Name] = Hash128.Parse(value.GetString());
                }
                var direct = new List<string>();
                if (entry.Value.TryGetProperty("dependencies", out value))
                {
                    foreach (var dependency in value.EnumerateArray())
                    {
                        direct.Add(dependency.GetString());
                    }
                }
                manifest.dependencies[entry.Name] = direct.ToArray();
            }
            return manifest;
        }
    }
}
