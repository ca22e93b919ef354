// The map scenes the game's map list names: two small levels built in code from the game's own classes, wired as a
// scene file wires them. x runs from 0 to 40 with the floor's top at y = 0; running right and jumping completes them.
// The player is not here: it lives in the level scene, which loads a map additively and moves the player to its start.
using Assets.RaceForNuts.Objects;
using Assets.RaceForNuts.Objects.Enemy;
using Assets.Scripts.GameV2;
using RaceForNuts.Objects;
using UnityEngine;

namespace Example
{
    public static class Maps
    {
        public static readonly string[] Names = { "Map1", "Map2" };

        public static void Register()
        {
            Engine.RegisterScene(Names[0], () => Map1());
            Engine.RegisterScene(Names[1], () => Map2());
        }

        /// <summary>Coins, mana, spikes to jump, a checkpoint, a patrol overhead, a moving platform, the nut and the hollow.</summary>
        public static MapScript Map1()
        {
            var map = Root(Names[0]);
            var t = map.transform;
            Coin(t, 5, 0.5f);
            Coin(t, 6, 0.5f);
            Coin(t, 7, 0.5f);
            Mana(t, 10, 0.5f);
            Spikes(t, 12);
            CheckPoint(t, 17);
            Patrol(t, 23, 2.5f, 2.5f);
            Coin(t, 25, 0.5f);
            Platform(t, 27, 3, new Vector2(0, 0), new Vector2(6, 0));
            Coin(t, 30, 4f);
            Nut(t, 35, 0.3f);
            Hollow(t, 38);
            return map;
        }

        /// <summary>A low step, a saw, a pursuer up in the air that waits for anyone who comes close, a lift and the goal.</summary>
        public static MapScript Map2()
        {
            var map = Root(Names[1]);
            var t = map.transform;
            Coin(t, 5, 0.5f);
            Coin(t, 6, 0.5f);
            Solid(t, "Step", 11, 0.3f, 2, 0.6f);
            Coin(t, 11, 3f);
            Saw(t, 13.5f, 0.3f);
            Mana(t, 20, 0.5f);
            CheckPoint(t, 22);
            Pursuer(t, 26, 6.5f, 3f);
            Coin(t, 26, 0.5f);
            Platform(t, 30, 2.5f, new Vector2(0, 0), new Vector2(0, 3));
            Nut(t, 34, 0.3f);
            Hollow(t, 38);
            return map;
        }

        /// <summary>The map's root with its MapScript and settings, the floor, the two walls, the start point and the camera's bounds.</summary>
        private static MapScript Root(string name)
        {
            var root = new GameObject(name);
            var map = root.AddComponent<MapScript>();
            map.settings = Settings();
            var t = root.transform;
            Solid(t, "Floor", 20, -1, 44, 2);
            Solid(t, "Wall Left", -0.5f, 5, 1, 10);
            Solid(t, "Wall Right", 40.5f, 5, 1, 10);
            Child(t, "Start", 2, 0.5f).AddComponent<LevelStartPoint>();
            // The camera's limits, read by the level scene from the root: wound clockwise, so the camera's circle
            // (as wide as the screen) is kept inside; they reach below the floor so the floor stays in sight.
            var bounds = root.AddComponent<CameraBounds>();
            bounds.Loop = RaceForNuts.Objects.LoopType.Circular;
            foreach (var corner in new[] { new Vector2(-1, -6), new Vector2(-1, 20), new Vector2(41, 20), new Vector2(41, -6) })
                bounds.points.Add(new PathNode { position = corner });
            return map;
        }

        /// <summary>The gameplay settings of both maps: manual control, gravity of 30 and a player tuned to run about 10 units a second.</summary>
        public static GameplaySettings Settings()
        {
            var settings = ScriptableObject.CreateInstance<GameplaySettings>();
            settings.gravity = new Vector2(0, -30);
            settings.playerControl = ControlsMode.Manual;
            settings.playerSettings = new PlayerSettings
            {
                OnFloor = State(40, 40, 10, 1),
                Pushing = State(40, 40, 10, 1),
                InAir = State(20, 5, 10, 1),
                OnWall = State(10, 10, 10, 1),
                JumpVelocity = 13,
                JumpVelocitySecondary = 10,
                FallClamp = 20,
                FallClampAcc = 10,
                WallFallClamp = 5,
                WallFallAcc = 10,
                WallJumpVelocityX = 8,
                WallJumpVelocityY = 13,
                WallGlueVelocity = 1,
                FloorGlueVelocity = 0.5f,
                InAirJumpCount = 1,
                WallJumpAccDelay = 0.2f,
            };
            return settings;
        }

        private static StateParams State(float acceleration, float brake, float max, float inertia)
        {
            return new StateParams
            {
                linear = new Acc { Acceleration = acceleration, Brake = brake, Max = max },
                // A ball of radius 0.5 rolls at 115 degrees a second for each unit a second it runs.
                angular = new Acc { Acceleration = acceleration * 115, Brake = brake * 115, Max = max * 115 },
                inertia = inertia,
            };
        }

        private static GameObject Child(Transform parent, string name, float x, float y)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        private static GameObject Solid(Transform parent, string name, float x, float y, float width, float height)
        {
            var go = Child(parent, name, x, y);
            go.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
            return go;
        }

        private static GameObject Trigger(Transform parent, string name, float x, float y, float radius)
        {
            var go = Child(parent, name, x, y);
            var circle = go.AddComponent<CircleCollider2D>();
            circle.radius = radius;
            circle.isTrigger = true;
            return go;
        }

        private static GameObject TriggerBox(Transform parent, string name, float x, float y, float width, float height)
        {
            var go = Child(parent, name, x, y);
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            box.isTrigger = true;
            return go;
        }

        private static void Coin(Transform parent, float x, float y)
        {
            var go = Trigger(parent, "Coin", x, y, 0.4f);
            go.AddComponent<CoinScript>().animator = go.AddComponent<Animator>();
        }

        private static void Mana(Transform parent, float x, float y)
        {
            Trigger(parent, "Mana", x, y, 0.4f).AddComponent<ManaScript>();
        }

        /// <summary>The nut lies on the floor on its own body (draggable in full-auto control); its trigger reaches past its solid shape.</summary>
        private static void Nut(Transform parent, float x, float y)
        {
            var go = Trigger(parent, "Nut", x, y, 0.6f);
            go.AddComponent<CircleCollider2D>().radius = 0.3f;
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<NutScript>().animator = go.AddComponent<Animator>();
        }

        private static void Hollow(Transform parent, float x)
        {
            TriggerBox(parent, "Hollow", x, 1, 1, 2).AddComponent<HollowScript>();
        }

        private static void CheckPoint(Transform parent, float x)
        {
            TriggerBox(parent, "CheckPoint", x, 1.5f, 1, 3).AddComponent<CheckPoint>();
        }

        private static void Spikes(Transform parent, float x)
        {
            var go = TriggerBox(parent, "Spikes", x, 0.25f, 1, 0.5f);
            go.AddComponent<KillOnCollision>();
            var spikes = go.AddComponent<Spikes>();
            Wire.Set(spikes, "_animator", go.AddComponent<Animator>());
            Wire.Set(spikes, "_awaitInOff", 1f);
            Wire.Set(spikes, "_animationSpeed", 1f);
        }

        private static void Saw(Transform parent, float x, float radius)
        {
            var go = Trigger(parent, "Saw", x, radius, radius);
            go.tag = "Trap";
            go.AddComponent<KillOnCollision>();
        }

        /// <summary>A bee flying up and down the given distance from its base; touching it kills. Traps are tagged "Trap", as the game's levels tag them.</summary>
        private static void Patrol(Transform parent, float x, float y, float distance)
        {
            var go = Child(parent, "Patrol", x, y);
            go.tag = "Trap";
            var bee = Trigger(go.transform, "Bee", 0, 0, 0.4f);
            bee.AddComponent<KillOnCollision>();
            Child(bee.transform, "Sprite", 0, 0);
            var enemy = go.AddComponent<MovePathEnemy>();
            enemy.MoveObject = bee;
            enemy.Animator = go.AddComponent<Animator>();
            enemy.MoveDirection = Direction.Vertical;
            enemy.Distance = distance;
            enemy.Speed = 1;
            enemy.Pause = 0.5f;
            // Slower near the ends: the curve is read at the distance to the nearer end over 1.5.
            Wire.Set(enemy, "_curve", new AnimationCurve(new Keyframe(0, 0.3f), new Keyframe(1, 1)));
        }

        private static void Pursuer(Transform parent, float x, float y, float radius)
        {
            var go = Trigger(parent, "Pursuer", x, y, 0.4f);
            go.AddComponent<Rigidbody2D>().gravityScale = 0;
            Child(go.transform, "Sprite", 0, 0);
            var pursuer = go.AddComponent<Pursuer>();
            pursuer.animator = go.AddComponent<Animator>();
            pursuer.DistanceForPursue = radius;
            pursuer.Speed = 4;
        }

        /// <summary>A platform carried back and forth along the points (relative to the path's place) at 2 units a second.</summary>
        private static void Platform(Transform parent, float x, float y, params Vector2[] points)
        {
            var go = Child(parent, "Platform Path", x, y);
            var path = go.AddComponent<MovePath>();
            foreach (var point in points)
                path.points.Add(new PathNode { position = point });
            path.Loop = RaceForNuts.Objects.LoopType.PingPong;
            path.Speed = 2;
            path.Playing = true;
            var platform = Solid(parent, "Platform", x, y, 2, 0.5f);
            path.body = platform.AddComponent<Rigidbody2D>();
            path.body.bodyType = RigidbodyType2D.Kinematic;
        }
    }
}
