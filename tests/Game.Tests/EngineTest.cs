using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Approx
    {
        public static void Equal(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + " but got " + actual);
        }
    }

    /// <summary>Each test starts on a fresh engine stand-in with its own data folder; Frames runs the frame loop.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string DataPath;

        protected EngineTest()
        {
            Engine.Reset();
            // The game's services stay on UnityEvents' static events for the life of the process: each test starts without them.
            foreach (var field in typeof(UnityEvents).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
            // No test reaches the game's outside addresses (its server, the bundle address, BigStat): they go to a closed port on
            // this machine, where the request fails as offline; a test that needs a server points them at a listener it starts.
            Config.ServerApiUrl = "http://127.0.0.1:9/api/";
            AssetBundleManager.Path = "http://127.0.0.1:9/Bundles";
            typeof(Assets.Scripts.Base.Services.Bigstat.BigStat).GetField("_url", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, "http://127.0.0.1:9");
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Application.SetPersistentDataPath(DataPath);
        }

        protected static void Frames(int count, float seconds = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
                Engine.Step(seconds);
        }

        protected static GameObject Find(string name)
        {
            return GameObject.Find(name);
        }

        /// <summary>A click on an active object found by name, then one frame.</summary>
        protected static void Click(string name)
        {
            Assert.True(PointerInput.Click(Find(name)), name);
            Frames(1);
        }

        protected static string Text(string name)
        {
            return Find(name).GetComponent<TMP_Text>().text;
        }

        protected static void Seconds(float seconds)
        {
            Frames(Mathf.CeilToInt(seconds * 60f - 0.001f));
        }

        public virtual void Dispose()
        {
            Assert.Empty(Engine.Exceptions);
            Engine.Reset();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
