/*
 * Downloads Unity asset bundles at runtime and keeps the loaded ones by name. A coroutine first
 * fetches the manifest bundle, then each requested bundle is loaded together with the dependencies
 * that manifest lists. Requests still in flight are shared through a URL-keyed dictionary, so a
 * second coroutine asking for the same URL waits on the existing request instead of starting
 * another. Failed requests are logged and retried after two seconds, and every request is added to
 * a LoadingProgress so callers can show combined progress and errors. In the editor nothing is
 * downloaded unless LoadBundlesInEditor is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public static class AssetBundleManager
{
	/// <summary>
	/// Base URL read from Config when the class is first used; both manifest and bundle URLs are
	/// built as Path, platform folder, the fixed 154 segment, then the name.
	/// </summary>
	public static string Path = Config.AssetBundlesUrl;
	/// <summary>
	/// Stays null until LoadManifest succeeds; LoadDependencies and GetFullUrl read it directly, so
	/// it must be loaded before they run.
	/// </summary>
	public static AssetBundleManifest manifest;
	/// <summary>
	/// Loaded bundles keyed by name; a name present here makes LoadBundle return at once, and only
	/// UnloadBundle removes entries.
	/// </summary>
	private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
	/// <summary>
	/// Requests in flight, keyed by URL without any query string, so concurrent coroutines find and
	/// share the same request.
	/// </summary>
	private static Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();
	private static bool LoadBundlesInEditor = false;

	/// <summary>
	/// Any platform not listed, including the editor and desktop players, falls back to the Android
	/// folder.
	/// </summary>
	private static string GetBundlesFolder()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.IPhonePlayer:
				return "iOS";
			case RuntimePlatform.WebGLPlayer:
				return "WebGL";
			default:
				return "Android";
		}
	}

	/// <summary>
	/// Fallback that reads the manifest bundle written by LoadManifest; returns null in the editor
	/// or when loading throws.
	/// </summary>
	public static AssetBundle LoadManifestFromFile()
	{
		if (Application.isEditor) return null;
		try
		{
			var cachePath = GetManifestCachePath();
			var bundle = AssetBundle.LoadFromFile(cachePath);
			return bundle;
		}
		catch(Exception e)
		{
			return null;
		}
	}

	private static string GetManifestCachePath()
	{
		return Application.persistentDataPath + System.IO.Path.DirectorySeparatorChar + "BundlesManifest";
	}

	/// <summary>
	/// Each pass either waits on a request another coroutine started or starts one itself; after
	/// one successful pass it breaks, and a failed pass loops again.
	/// </summary>
	public static IEnumerator LoadManifest(LoadingProgress progress)
	{
		while (!manifest && (!Application.isEditor || LoadBundlesInEditor))
		{
			// The key has no ticks query, so concurrent callers match each other's request.
			var url = Path + "/" + GetBundlesFolder() + "/" + 154 + "/Common";
			if (downloads.ContainsKey(url))
			{
				var www = downloads[url];
				progress.Add(www);
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError("BundleLoadError:" + www.url + ":" + www.error);
					// The failed request stays in progress for three more seconds after the
					// two-second wait, so HasError can still report it.
					yield return new WaitForSecondsRealtime(2);
					var prevWWW = www;
					YieldUtils.DelayedCall(() => progress.Remove(prevWWW), 3);
					continue;
				}
				// The coroutine that started the request may resume after this one.
				if (!manifest)
					manifest = www.assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
			}
			else
			{
				Debug.Log("Loading Manifest " + url);
				// Appending the current ticks makes every request URL unique, while the dictionary
				// key stays the bare URL.
				var www = new WWW(url + "?" + DateTime.Now.Ticks);
				downloads.Add(url, www);
				progress.Add(www);
				yield return www;
				AssetBundle bundle;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError(www.url + ":" + www.error);
					// On a download error the copy cached on disk is tried before retrying.
					bundle = LoadManifestFromFile();
					if (bundle == null)
					{
						Debug.LogError("ManifestLoadError:" + www.url + ":" + www.error);
						// Removing the key lets the next pass start a fresh request rather than
						// rejoin the failed one.
						downloads.Remove(url);
						yield return new WaitForSecondsRealtime(2);
						var prevWWW = www;
						YieldUtils.DelayedCall(() => progress.Remove(prevWWW), 3);
						continue;	
					}
					progress.Remove(www);
				}
				else
				{
					bundle = www.assetBundle;
					Debug.Log("Manifest Loaded");
					try
					{
						// Saving the raw bytes lets a later failed download fall back to
						// LoadManifestFromFile; a failed write is only logged.
						File.WriteAllBytes(GetManifestCachePath(), www.bytes);
						Debug.Log("Manifest Cached");
					}
					catch (Exception error)
					{
						Debug.LogError("Failed to save manifest cache");
						Debug.LogException(error);
					}
				}
				manifest = bundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
				downloads.Remove(url);
				progress.Remove(www);
			}
			yield break;
		}
	}

	private static IEnumerator LoadDependencies(string name, LoadingProgress progress)
	{
		// ToArray makes every YieldUtils.Run call happen before the first wait, instead of one per
		// loop step; the local bundles shadows the static dictionary.
		var bundles = manifest.GetAllDependencies(name).Select(depName => YieldUtils.Run(LoadBundle(depName, progress))).ToArray();
		foreach (var dep in bundles)
		{
			yield return dep;
		}
	}

	/// <summary>
	/// Returns the request at once: when the bundle is loaded, asset is set before returning,
	/// otherwise it is set later only if LoadBundle succeeds, so callers must wait for it.
	/// </summary>
	public static AssetRequest<T> LoadResource<T>(string bundle, string name) where T : UnityEngine.Object
	{
		var request = new AssetRequest<T>();
		if (bundles.ContainsKey(bundle))
		{
			request.asset = bundles[bundle].LoadAsset<T>(name);
		}
		else
		{
			YieldUtils.Run(LoadResource<T>(bundle, name, request));
		}
		return request;
	}

	private static IEnumerator LoadResource<T>(string bundle, string name, AssetRequest<T> request) where T : UnityEngine.Object
	{
		// No progress is passed, so LoadBundle creates its own.
		yield return YieldUtils.Run(LoadBundle(bundle));
		if (bundles.ContainsKey(bundle))
			request.asset = bundles[bundle].LoadAsset<T>(name);
	}

	public static IEnumerator LoadScene(string name, LoadingProgress progress = null)
	{
		yield return LoadBundle(name.ToLower(), progress);
	}

	public static string GetUrl(string name)
	{
		return Path + "/" + GetBundlesFolder() + "/" + 154 + "/" + name;	
	}
	
	public static string GetFullUrl(string name)
	{
		var url = GetUrl(name);
		// The manifest hash in the query ties the URL to the bundle's current build; the manifest
		// must already be loaded.
		return url + "?hash=" + manifest.GetAssetBundleHash(name);
	}
	
	public static void UnloadBundle(string name)
	{
		if (!bundles.ContainsKey(name)) return;
		// Unload(false) keeps assets already taken from the bundle alive; unknown names are
		// ignored.
		bundles[name].Unload(false);
		bundles.Remove(name);
	}

	/// <summary>
	/// Order matters: the manifest is loaded first because dependency lookup and the hashed URL
	/// need it, then dependencies are awaited before the bundle's own request, and the entry is
	/// added only after both.
	/// </summary>
	public static IEnumerator LoadBundle(string name, LoadingProgress progress = null)
	{
		if (name == "controller") yield break;
		if (progress == null)
		{
			progress = new LoadingProgress();
		}
		if (bundles.ContainsKey(name) || (Application.isEditor && !LoadBundlesInEditor)) yield break;
		if (!manifest)
		{
			yield return YieldUtils.Run(LoadManifest(progress));
		}
		
		var url = GetUrl(name);
		// Started once before the loop, so a retry waits on the same dependency routine instead of
		// starting another.
		var depsUrl = YieldUtils.Run(LoadDependencies(name, progress));
		while (true)
		{
			if (downloads.ContainsKey(url))
			{
				var www = downloads[url];
				progress.Add(www);
				// When the shared request fails this branch does not remove the key.
				yield return depsUrl;
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError("BundleLoadError:" + www.url + ":" + www.error);
					yield return new WaitForSecondsRealtime(2);
					var prevWWW = www;
					YieldUtils.DelayedCall(() => progress.Remove(prevWWW), 3);
					continue;
				}
				// The coroutine that started the download may resume after this one.
				if(!bundles.ContainsKey(name))
					bundles.Add(name, www.assetBundle);
			}
			else
			{
				var fullUrl = GetFullUrl(name);
				// The bundle hash's GetHashCode serves as the cache version, so a changed hash
				// gives a new version and a fresh download.
				var hash = manifest.GetAssetBundleHash(name).GetHashCode();
				Debug.Log("BundleCache:" + Caching.IsVersionCached(fullUrl, hash) + ":"
				          + fullUrl + ":" + hash);
				var www = WWW.LoadFromCacheOrDownload(fullUrl, hash);
				downloads.Add(url, www);
				progress.Add(www);
				yield return depsUrl;
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.LogError("BundleLoadError:" + www.url + ":" + www.error);
					yield return new WaitForSecondsRealtime(2);
					var prevWWW = www;
					YieldUtils.DelayedCall(() => progress.Remove(prevWWW), 3);
					downloads.Remove(url);
					continue;
				}
				else
				{
					if(!bundles.ContainsKey(name))
						bundles.Add(name, www.assetBundle);
					downloads.Remove(url);
					// Disposal is put off 20 seconds, giving coroutines already waiting on this
					// shared request time to read its assetBundle.
					YieldUtils.DelayedCall(www.Dispose, 20);
				}
			}
			yield break;
		}
	}

	/// <summary>
	/// Combines downloads, async operations and child progresses; progress is the mean over all
	/// three lists, isDone checks only downloads and operations, and HasError checks only downloads
	/// and children.
	/// </summary>
	public class LoadingProgress
	{
		private List<WWW> downloads = new List<WWW>();
		private List<AsyncOperation> operations = new List<AsyncOperation>();
		private List<LoadingProgress> childProgresses = new List<LoadingProgress>();
		public bool HasError { get
			{
				if (downloads.Any(p =>
				{
					try
					{
						// Reading error can throw; such an entry counts as having no error.
						return p != null && !string.IsNullOrEmpty(p.error);
					}
					catch (Exception e)
					{
						return false;
					}
				})) return true;
				if (childProgresses.Any(p => p != null && p.HasError)) return true;
				return false;
			} }

		public float progress
		{
			get
			{
				if (downloads.Count == 0 && operations.Count == 0 && childProgresses.Count == 0) return 0;
				float p = 0;
				foreach (var loadingProgress in downloads)
				{
					try
					{
						p += loadingProgress != null ? loadingProgress.progress : 0;
					}
					catch (Exception e)
					{
						// An entry that throws counts as finished, while a null entry counts as
						// zero; e.g. downloads at 0.5 and 1.0 plus a child at 0 give (0.5 + 1 + 0)
						// / 3 = 0.5.
						p += 1;
					}
				}
				foreach (var operation in operations)
				{
					try
					{
						p += operation != null ? operation.progress : 0;
					}
					catch (Exception e)
					{
						p += 1;
					}
				}
				foreach (var loadingProgress in childProgresses)
				{
					try
					{
						p += loadingProgress != null ? loadingProgress.progress : 0;
					}
					catch (Exception e)
					{
						p += 1;
					}
				}
				// The early return for all-empty lists keeps this division from being by zero.
				p /= downloads.Count + operations.Count + childProgresses.Count;
				return p;
			}
		}

		public bool isDone
		{
			get 
			{
				foreach (var loadingProgress in downloads)
				{
					try
					{
						if(loadingProgress != null && !loadingProgress.isDone) return false;
					}
					catch (NullReferenceException e)
					{
					}
				}
				foreach (var operation in operations)
				{
					if(operation != null && !operation.isDone) return false;
				}
				return true;
			}
		}

		public void Remove(WWW www)
		{
			// Removes only the first matching entry, so a request added twice needs two removes.
			downloads.Remove(www);
		}

		public WWW Add(WWW www)
		{
			downloads.Add(www);
			return www;
		}

		public LoadingProgress Add(LoadingProgress www)
		{
			childProgresses.Add(www);
			return www;
		}

		public AsyncOperation Add(AsyncOperation operation)
		{
			operations.Add(operation);
			return operation;
		}
	}
}
