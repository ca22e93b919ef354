/*
 * Drives the visual-scripting components in isolation, mostly on bare GameObjects, and checks
 * their observable effects through listener counters, transforms and Rigidbody2D state. The engine
 * helpers from EngineTest advance simulated time (Seconds, Frames) or build prefabs and scenes
 * (Engine.Prefab, Engine.Build), so the timer and destruction checks depend on real frame ticks.
 * The Switch, TimeControll, PropertyRef, SetProperty, VariableBool/VariableAny and CachedComponent
 * checks call methods directly.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;
using UnityEngine.Events;
using VSripting;
using VSripting.Components;
using Xunit;

namespace Game.Tests
{
    /// <summary>The visual-scripting runtime: generator, switch, timer and the by-name property bindings.</summary>
    public class VScriptingTests : EngineTest
    {
        /// <summary>
        /// Worked trace for Loop: four CallNext calls give 0, 1, 2 and then wrap to 0; after
        /// Set(2), each Prev is followed by Call, giving 1, 0 and then 2 on wrap. Clamp holds at
        /// the ends instead, and PingPong reflects off them.
        /// </summary>
        [Theory]
        [InlineData(Switch.Mode.Clamp, "0 1 2 2 | 1 0 0")]
        [InlineData(Switch.Mode.Loop, "0 1 2 0 | 1 0 2")]
        [InlineData(Switch.Mode.PingPong, "0 1 2 1 | 1 0 1")]
        public void SwitchRoutesCallsByItsIndex(Switch.Mode mode, string expected)
        {
            var router = new GameObject("Switch").AddComponent<Switch>();
            router.mode = mode;
            var calls = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                // Copies the index into a per-iteration local because the for-loop variable is
                // shared, so a lambda capturing i would record 3 for every output.
                var index = i.ToString();
                var output = new UnityEvent();
                output.AddListener(() => calls.Add(index));
                router.Output.Add(output);
            }
            for (int i = 0; i < 4; i++)
                router.CallNext();
            calls.Add("|");
            router.Set(2);
            router.Prev();
            router.Call();
            router.Prev();
            router.Call();
            router.Prev();
            router.Call();
            Assert.Equal(expected, string.Join(" ", calls));
        }

        /// <summary>
        /// With one output, every move (CallNext, Prev) must leave the index on 0, so all three
        /// calls reach the same listener.
        /// </summary>
        [Fact]
        public void PingPongWithASingleOutputStaysOnIt()
        {
            var router = new GameObject("Switch").AddComponent<Switch>();
            router.mode = Switch.Mode.PingPong;
            int calls = 0;
            router.Output.Add(new UnityEvent());
            router.Output[0].AddListener(() => calls++);
            router.CallNext();
            router.Call();
            router.Prev();
            router.Call();
            Assert.Equal(3, calls);
        }

        /// <summary>
        /// Pausing twice must not overwrite the saved scale with the paused one, or Resume would
        /// restore the paused scale instead of 0.9.
        /// </summary>
        [Fact]
        public void TimeControllResumesTheScaleFromBeforeItsFirstPause()
        {
            var time = new GameObject("Time").AddComponent<TimeControll>();
            Time.timeScale = 0.9f;
            time.Pause();
            time.Pause();
            time.Resume();
            Assert.Equal(0.9f, Time.timeScale);
        }

        /// <summary>
        /// One rock is spawned per ParentMode: Current parents it to the generator, Map to the
        /// MapScript and Parent to the generator's own parent (Holder).
        /// </summary>
        [Fact]
        public void GeneratorSpawnsMovingCopiesUnderItsParentAndDestroysThemAll()
        {
            var prefab = Engine.Prefab(() =>
            {
                var go = new GameObject("Rock");
                // Zero gravity keeps the velocity at exactly the initial (2, 0) for the assertions
                // below.
                go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                return go;
            });
            MapScript map = null;
            ObjectGenerator generator = null;
            Engine.Build(() =>
            {
                map = new GameObject("Map").AddComponent<MapScript>();
                var holder = new GameObject("Holder");
                holder.transform.SetParent(map.transform, false);
                generator = new GameObject("Generator").AddComponent<ObjectGenerator>();
                generator.transform.SetParent(holder.transform, false);
                // Map and Holder sit at the origin, so the spawn point is (5 + 1, 5 + 0) = (6, 5)
                // under every parent.
                generator.transform.position = new Vector3(5, 5, 0);
                generator.prefab = prefab;
                generator.startRelativePosition = new Vector2(1, 0);
                generator.angle = 45f;
                generator.initLinearVelocity = new Vector2(2, 0);
                generator.initAngularVelocity = 90f;
            });
            foreach (var mode in new[] { ObjectGenerator.ParentMode.Current, ObjectGenerator.ParentMode.Map, ObjectGenerator.ParentMode.Parent })
            {
                generator.parentMode = mode;
                generator.Generate();
            }
            var rocks = Object.FindObjectsOfType<Rigidbody2D>();
            // Sorting fixes the order, since FindObjectsOfType returns objects in no guaranteed
            // order.
            Assert.Equal(new[] { "Generator", "Map", "Holder" }, rocks.Select(r => r.transform.parent.name).OrderBy(n => n == "Generator" ? 0 : n == "Map" ? 1 : 2));
            foreach (var rock in rocks)
            {
                Approx.Equal(new Vector3(6, 5, 0), rock.transform.position);
                Assert.Equal(45f, rock.transform.eulerAngles.z, 3);
                Assert.Equal(new Vector2(2, 0), rock.velocity);
                Assert.Equal(90f, rock.angularVelocity);
            }
            generator.DestroyCreated();
            // Unity's Object.Destroy only takes effect at the end of the frame, so one frame must
            // pass before the scene is checked.
            Frames(1);
            Assert.Empty(Object.FindObjectsOfType<Rigidbody2D>());
        }

        /// <summary>
        /// The run of 0.6 s in Action yields one tick of the 0.5 s period. The 2 s spent in Pause
        /// and Dead add none, and 0.5 s more of Action gives the second tick. With RepeatCount 1
        /// that tick also completes the timer and stops it, until Restart starts it over.
        /// </summary>
        [Fact]
        public void TimerTicksAndCompletesUnlessPausedOrDead()
        {
            var timer = new GameObject("Timer").AddComponent<Timer>();
            timer.Seconds = 0.5f;
            timer.RepeatCount = 1;
            int ticks = 0, completes = 0;
            timer.OnTick.AddListener(() => ticks++);
            timer.OnComplete.AddListener(() => completes++);
            timer.SetState(EnemyState.Action);
            Seconds(0.6f);
            Assert.Equal(1, ticks);
            timer.SetState(EnemyState.Pause);
            Seconds(1f);
            timer.SetState(EnemyState.Dead);
            Seconds(1f);
            Assert.Equal(1, ticks);
            timer.SetState(EnemyState.Action);
            Seconds(0.5f);
            Assert.Equal(2, ticks);
            Assert.Equal(1, completes);
            Assert.False(timer.Running);
            Seconds(1f);
            Assert.Equal(2, ticks);
            timer.Restart();
            Seconds(0.6f);
            Assert.Equal(3, ticks);
        }

        [Fact]
        public void PropertiesAreReadAndWrittenByMemberName()
        {
            var go = new GameObject("Node");
            go.transform.position = new Vector3(1, 2, 3);
            var timer = go.AddComponent<Timer>();
            var speed = new PropertyRef { Target = timer, Name = "Seconds" };
            var position = new PropertyRef { Target = go.transform, Name = "position" };
            var missing = new PropertyRef { Target = timer, Name = "Nothing" };
            Assert.True(speed.IsValid);
            Assert.True(position.IsValid);
            Assert.False(missing.IsValid);
            Assert.False(new ScriptRoot.Binding().IsValid);
            // 10 is the Seconds value of a freshly added Timer, which no line here sets.
            Assert.Equal(10f, speed.GetValue<float>());
            Assert.Equal(new Vector3(1, 2, 3), position.GetValue());
            Assert.Null(missing.GetValue());
            // Writing through an invalid reference must not throw; the test fails if it does.
            missing.SetValue(1f);

            var copy = go.AddComponent<SetProperty>();
            // The source is a separate Timer so that copying can be told apart from the speed
            // destination it also writes.
            copy.source = new DataIn { property = new PropertyRef { Target = go.AddComponent<Timer>(), Name = "Seconds" } };
            ((Timer)copy.source.property.Target).Seconds = 4f;
            var other = go.AddComponent<Timer>();
            copy.destinations = new DataOut { properties = new PropertyList() };
            copy.destinations.properties.destinations.Add(speed);
            copy.destinations.properties.destinations.Add(new PropertyRef { Target = other, Name = "Seconds" });
            copy.Assign();
            Assert.Equal(4f, timer.Seconds);
            Assert.Equal(4f, other.Seconds);

            var flag = go.AddComponent<VariableBool>();
            flag.dataSource = new DataIn { property = new PropertyRef { Target = timer, Name = "Running" } };
            timer.Stop();
            // Set pulls from dataSource and replaces the true stored here, so the value follows
            // the stopped timer's Running of false.
            flag.SetValue(true);
            flag.Set();
            Assert.False(flag.value);
            var any = go.AddComponent<VariableAny>();
            any.dataSource = new DataIn { property = position };
            any.Set();
            Assert.Equal(new Vector3(1, 2, 3), any.value);
        }

        /// <summary>
        /// The first lookup finds nothing and a null result is not kept, so the second Get searches
        /// again. That search finds the Animator, which is then cached, so the third Get makes no
        /// lookup and the count stays at 2.
        /// </summary>
        [Fact]
        public void CachedComponentKeepsTheFirstFoundComponent()
        {
            var go = new GameObject("Holder");
            int lookups = 0;
            var cached = new CachedComponent<Animator>(c => { lookups++; return c.GetComponent<Animator>(); });
            Assert.Null(cached.Get(go.transform));
            var animator = go.AddComponent<Animator>();
            Assert.Same(animator, cached.Get(go.transform));
            Assert.Same(animator, cached.Get(go.transform));
            Assert.Equal(2, lookups);
        }
    }
}
