using System;
using Example;
using UnityEngine;

namespace Game.Tests
{
    /// <summary>
    /// A player as the level scene holds one (body, circle collider of radius 0.5, PlayerScript with the maps' settings and
    /// gravity, and its view), for the objects it touches. FullAuto control runs it right on its own.
    /// </summary>
    public abstract class PlayfieldTest : EngineTest
    {
        protected PlayerScript player;
        protected PlayerViewScript view;

        /// <summary>The player (with the maps' settings unless others are given) and what <paramref name="extra"/> adds, built together.</summary>
        protected PlayerScript Player(Vector2 at, ControlsMode mode = ControlsMode.FullAuto, PlayerSettings playerSettings = null, Action extra = null)
        {
            // The jump buffer counts from the app's start (JumpTime 0): a level starts later than 0.3 s in.
            Seconds(0.5f);
            var settings = Maps.Settings();
            Physics2D.gravity = settings.gravity;
            var death = Engine.Prefab(() => new GameObject("DeathEffect"));
            var complete = Engine.Prefab(() => new GameObject("CompleteEffect"));
            Engine.Build(() =>
            {
                var go = new GameObject("Player");
                go.transform.position = at;
                var body = go.AddComponent<Rigidbody2D>();
                go.AddComponent<CircleCollider2D>().radius = 0.5f;
                player = go.AddComponent<PlayerScript>();
                player.Control = mode;
                player.body = body;
                player.settings = playerSettings ?? settings.playerSettings;
                player.sensorsSettings = new SensorsSettings { FloorOffset = new Vector2(0, -0.5f), FloorSize = new Vector2(0.3f, 0.1f) };
                player.PlayerMaterial = new Material();

                view = new GameObject("PlayerView").AddComponent<PlayerViewScript>();
                view.player = player;
                view.animator = view.gameObject.AddComponent<Animator>();
                view.bubble = Child(view.transform, "Bubble");
                view.flipObject = Child(view.transform, "Flip");
                Child(view.flipObject.transform, "Squirrel").AddComponent<SpriteRenderer>();
                view.trailEffect = Child(view.transform, "Trail").AddComponent<ParticleSystem>();
                view.wallLandEffect = Child(view.transform, "WallLand").AddComponent<ParticleSystem>();
                view.deathEffect = death;
                view.completeEffect = complete;
                player.playerViewScript = view;
                if (extra != null)
                    extra();
            });
            player.LookDirection = 1;
            return player;
        }

        private static GameObject Child(Transform parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        protected static GameObject Box(string name, Vector2 center, Vector2 size, bool trigger = false)
        {
            var go = new GameObject(name);
            go.transform.position = center;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = size;
            box.isTrigger = trigger;
            return go;
        }

        /// <summary>A floor whose top is y = 0, from x = -30 to 70.</summary>
        protected static GameObject Floor()
        {
            return Box("Floor", new Vector2(20, -1), new Vector2(100, 2));
        }

        /// <summary>The main camera at (x, y) looking at the world, for pointer positions.</summary>
        protected static Camera MainCamera(float x, float y)
        {
            var go = new GameObject("Camera");
            go.tag = "MainCamera";
            go.transform.position = new Vector3(x, y, -10);
            return go.AddComponent<Camera>();
        }

        /// <summary>Runs frames until the condition holds (false when the time is up first).</summary>
        protected static bool Until(Func<bool> condition, float seconds = 3f)
        {
            for (int i = 0; i < seconds * 60f && !condition(); i++)
                Frames(1);
            return condition();
        }
    }
}
