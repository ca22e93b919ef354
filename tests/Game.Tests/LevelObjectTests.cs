/*
 * Builds small scenes of single level objects inside Engine.Build, runs them with Seconds, Frames
 * or Until, and checks where bodies end up and which events and flags fired. Platforms come from
 * the Platform and Node helpers. The other tests put colliders, bodies and scripts together by
 * hand, with Floor, Box, Player and MainCamera doing the common parts. Pointer and touch input is
 * fed through PointerInput and Input, with world points turned into screen points by the test's
 * camera. Some followers keep their state in static members, which the tests reset before use.
 */
using System.Collections.Generic;
using Assets.Scripts.GameV2.Objects.Enemy;
using RaceForNuts.Objects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Level objects: moving platforms, drags, ring, gum, portal, switches, fields, triggers, followers.</summary>
    public class LevelObjectTests : PlayfieldTest
    {
        /// <summary>
        /// Builds a path at x 10 with the given nodes, loop type and speed, and a kinematic box
        /// platform as its body. Node positions count from the path's position, so in the first
        /// test nodes 0 and 4 put the platform at x 10, 12 and 14 for progress 0, 0.5 and 1.
        /// </summary>
        private static MovePath Platform(float speed, RaceForNuts.Objects.LoopType loop, params PathNode[] nodes)
        {
            MovePath path = null;
            // The objects are made inside Engine.Build, and the path is handed out through the
            // captured variable.
            Engine.Build(() =>
            {
                path = new GameObject("Path").AddComponent<MovePath>();
                path.transform.position = new Vector3(10, 0, 0);
                path.points.AddRange(nodes);
                path.Loop = loop;
                path.Speed = speed;
                path.body = new GameObject("Platform").AddComponent<Rigidbody2D>();
                path.body.bodyType = RigidbodyType2D.Kinematic;
                path.body.gameObject.AddComponent<BoxCollider2D>();
            });
            return path;
        }

        /// <summary>
        /// stopForward sets the node's pauseBackward flag. As the third test shows, a node so
        /// marked stops the platform on its way from the first node to the last, and is passed
        /// without stopping on the way back.
        /// </summary>
        private static PathNode Node(float x, bool stopForward = false)
        {
            return new PathNode { position = new Vector2(x, 0), pauseBackward = stopForward };
        }

        [Fact]
        public void PlatformMovesOnlyWhilePlayingInActionAndStopsAtTheEndsWithEvents()
        {
            var path = Platform(2f, RaceForNuts.Objects.LoopType.None, Node(0), Node(4));
            var events = new List<string>();
            path.EndReached.AddListener(() => events.Add("end"));
            path.StartReached.AddListener(() => events.Add("start"));
            path.Play();
            Seconds(0.5f);
            // Play alone does not move the platform; it runs only in the Action state.
            Assert.Equal(0f, path.progress);
            path.SetState(EnemyState.Action);
            Seconds(1f);
            // Speed 2 over a path 4 long is half the path per second, so after one second progress
            // is 0.5 and x is 12.
            Assert.Equal(0.5f, path.progress, 1);
            Assert.Equal(12f, path.body.position.x, 0);
            path.Stop();
            var stopped = path.progress;
            Seconds(0.5f);
            Assert.Equal(stopped, path.progress);
            path.Play();
            // 1.5 s is more than the 1 s left to the end, and with loop type None progress stops
            // at 1.
            Seconds(1.5f);
            Assert.Equal(1f, path.progress);
            Assert.Equal(14f, path.body.position.x, 3);
            path.Backward();
            // Going backward over the whole path takes 2 s, so after 2.5 s the platform is at the
            // start.
            Seconds(2.5f);
            Assert.Equal(0f, path.progress);
            Assert.Equal(10f, path.body.position.x, 3);
            // Each end fires its event exactly once.
            Assert.Equal(new[] { "end", "start" }, events);
        }

        [Fact]
        public void PingPongTurnsAfterItsPauseAndCircularWrapsAround()
        {
            // The ping-pong platform covers its path in 1 s and then waits 0.5 s at the end.
            var pingPong = Platform(4f, RaceForNuts.Objects.LoopType.PingPong, Node(0), Node(4));
            pingPong.SetPauseTimer(0.5f);
            var circular = Platform(8f, RaceForNuts.Objects.LoopType.Circular, Node(0), Node(4));
            int ends = 0;
            circular.EndReached.AddListener(() => ends++);
            foreach (var path in new[] { pingPong, circular })
            {
                path.SetState(EnemyState.Action);
                path.Play();
            }
            // At 1.25 s the ping-pong platform is in its pause at the end. The asserts take the
            // circular one as lapping once per second, so it has passed its end once and stands at
            // 0.25.
            Seconds(1.25f);
            Assert.InRange(pingPong.progress, 0.97f, 1f); // waits at the end
            Assert.Equal(0.25f, circular.progress, 1);
            Assert.Equal(1, ends);
            Seconds(0.5f);
            // The pause ended at 1.5 s, and 0.25 s back at 1 per second gives 0.75.
            Assert.Equal(0.75f, pingPong.progress, 1); // on the way back
            // Forward turns the platform toward the end again.
            pingPong.Forward();
            Seconds(0.2f);
            Assert.True(pingPong.progress > 0.75f);
        }

        [Fact]
        public void AFlaggedNodeStopsThePlatformInOneDirectionOnly()
        {
            var path = Platform(4f, RaceForNuts.Objects.LoopType.None, Node(0), Node(2, stopForward: true), Node(4));
            path.SetState(EnemyState.Action);
            path.Play();
            // At 1 per second the flagged node at x 2 is reached at progress 0.5. The platform
            // stops there, overshooting at most one frame's step, and Playing turns false.
            Seconds(1f);
            Assert.False(path.Playing);
            Assert.InRange(path.progress, 0.5f, 0.53f);
            path.Play();
            Seconds(1f);
            Assert.Equal(1f, path.progress);
            // Reverse runs back past the same node without stopping, and Playing is still true at
            // the start.
            path.Reverse();
            Seconds(1.5f);
            Assert.Equal(0f, path.progress);
            Assert.True(path.Playing);
        }

        [Fact]
        public void VelocityFieldAcceleratesBodiesInsideAlongItsUpAxis()
        {
            Rigidbody2D body = null;
            Engine.Build(() =>
            {
                var field = new GameObject("Field");
                field.transform.eulerAngles = new Vector3(0, 0, -90); // up points right
                var area = field.AddComponent<BoxCollider2D>();
                area.isTrigger = true;
                area.size = new Vector2(4, 4);
                // The asserts read acceleration 2 as 2 × 9.81 per second squared along the field's
                // up, which here points to the right.
                field.AddComponent<VelocityField>().acceleration = 2f;
                body = new GameObject("Box").AddComponent<Rigidbody2D>();
                body.gravityScale = 0f;
                body.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            });
            Seconds(0.5f);
            var gained = body.velocity.x;
            // Half a second inside the field is allowed to give between 0.4 and 0.5 s of that
            // acceleration. y stays 0 because gravity is off.
            Assert.InRange(gained, 2 * 9.81f * 0.4f, 2 * 9.81f * 0.5f);
            Assert.Equal(0f, body.velocity.y, 3);
            Seconds(0.5f);
            Assert.Equal(gained, body.velocity.x, 3); // out of the field by now
        }

        [Fact]
        public void BezierFollowerMovesAlongTheCurveWhenStartedAndFinishes()
        {
            BezierCurve curve = null;
            BezierFollower follower = null;
            Engine.Build(() =>
            {
                curve = new GameObject("Curve").AddComponent<BezierCurve>();
                curve.transform.position = new Vector3(1, 1, 0);
                // Cubic control points. With the curve placed at (1, 1), t = 0.5 gives ((0 + 0 +
                // 12 + 4) / 8, (0 + 6 + 6 + 0) / 8) + (1, 1) = (3, 2.5).
                curve.points = new[] { new Vector2(0, 0), new Vector2(0, 2), new Vector2(4, 2), new Vector2(4, 0) };
                follower = new GameObject("Follower").AddComponent<BezierFollower>();
                follower.bezierCurve = curve;
                follower.movableObject = new GameObject("Bird").transform;
                follower.speed = 0.5f;
                follower.canMoveFlag = true;
            });
            // Moving and the finished flag are static, so both are cleared before the test runs.
            BezierFollower.StopMoving();
            BezierFollower.moveFinished = false;
            Approx.Equal(new Vector3(3, 2.5f, 0), curve.GetPointAt(0.5f));
            Seconds(0.5f);
            // Until StartMoving is called, the bird stays at the origin.
            Assert.Equal(Vector3.zero, follower.movableObject.position);
            BezierFollower.StartMoving();
            // At speed 0.5, one second reaches the middle of the curve.
            Seconds(1f);
            Approx.Equal(curve.GetPointAt(0.5f), follower.movableObject.position, 0.05f);
            Assert.False(BezierFollower.moveFinished);
            // Another 1.1 s passes the end. The finished flag is set, moving is off, and the bird
            // rests at the last point, (4, 0) + (1, 1).
            Seconds(1.1f);
            Assert.True(BezierFollower.moveFinished);
            Assert.False(BezierFollower.canMove);
            Approx.Equal(new Vector3(5, 1, 0), follower.movableObject.position, 0.1f);
        }

        [Fact]
        public void BodiesAreDraggedInsideARectAlongAPathAndByAPoint()
        {
            Camera cam = null;
            RectDrag rect = null;
            Rigidbody2D rider = null, onPath = null, pinned = null;
            Engine.Build(() =>
            {
                cam = MainCamera(0, 0);
                rect = Box("Lift", Vector2.zero, new Vector2(2, 0.5f)).AddComponent<RectDrag>();
                rect.body = rect.gameObject.AddComponent<Rigidbody2D>();
                rect.body.bodyType = RigidbodyType2D.Kinematic;
                // Rect takes x, y, width and height, so the lift may move in x from −6 to 0 and in
                // y from 0 to 3.
                rect.rect = new Rect(-6, 0, 6, 3);
                // Caps how fast the lift speeds up, so it is still on its way after 0.3 s.
                rect.maxAcceleration = 20f;
                rider = Box("Rider", new Vector2(0, 0.75f), new Vector2(0.5f, 0.5f)).AddComponent<Rigidbody2D>();

                var path = new GameObject("Rail").AddComponent<Path>();
                path.points.Add(new PathNode { position = new Vector2(0, -3) });
                path.points.Add(new PathNode { position = new Vector2(6, -3) });
                var slider = new GameObject("Slider");
                slider.AddComponent<BoxCollider2D>();
                var drag = slider.AddComponent<PathDrag>();
                drag.path = path;
                drag.body = onPath = slider.AddComponent<Rigidbody2D>();
                onPath.bodyType = RigidbodyType2D.Kinematic;

                var lever = Box("Lever", new Vector2(4, 2), new Vector2(2, 0.5f));
                pinned = lever.AddComponent<Rigidbody2D>();
                pinned.gravityScale = 0f;
                var handle = new GameObject("Handle");
                handle.transform.SetParent(lever.transform, false);
                handle.transform.localPosition = new Vector3(1, 0, 0);
                // The handle sits at local (1, 0), which is world (5, 2). freezPos keeps the lever
                // where it is left.
                handle.AddComponent<DragPoint>().freezPos = true;
            });
            // Turns world points into screen points of the test camera for the pointer input.
            Vector2 Screen(float x, float y) => cam.WorldToScreenPoint(new Vector3(x, y, 0));

            Seconds(0.5f);
            // A drag 9 left and 1 up is clamped to the rect's left edge, giving the target (−6,
            // 1).
            PointerInput.Drag(rect.gameObject, Screen(0, 0), Screen(-9, 1));
            Approx.Equal(new Vector2(-6, 1), rect.targetPosition);
            Seconds(0.3f);
            Assert.InRange(rect.body.position.x, -5.5f, -0.1f);
            Seconds(1.5f);
            Approx.Equal(new Vector2(-6, 1), rect.body.position);
            Assert.Equal(-6f, rider.position.x, 1); // carried along

            // The slider stays on the rail from (0, −3) to (6, −3). A drag to (3, −2) keeps only
            // its x, giving (3, −3).
            PointerInput.Drag(onPath.gameObject, Screen(0, -3), Screen(3, -2));
            Frames(2);
            Approx.Equal(new Vector2(3, -3), onPath.position);
            // Dragged past the rail's end, the slider stops at (6, −3).
            PointerInput.Drag(onPath.gameObject, Screen(0, -3), Screen(9, -3));
            Frames(2);
            Approx.Equal(new Vector2(6, -3), onPath.position);

            // With gravity off, the lever stays at (4, 2) until it is pressed.
            Seconds(0.5f);
            Approx.Equal(new Vector2(4, 2), pinned.position);
            // Pressing on the handle and moving the pointer up pulls the lever upward.
            PointerInput.Press(pinned.gameObject, Screen(5, 2));
            PointerInput.Move(Screen(5, 4));
            Seconds(1f);
            Assert.True(pinned.position.y > 2.5f);
            PointerInput.Release();
            // After release the lever stays where it was left.
            var held = pinned.position;
            Seconds(0.5f);
            Approx.Equal(held, pinned.position);
        }

        [Fact]
        public void RingHoldsAndPullsThePlayerUntilItJumpsOff()
        {
            RingScript ring = null;
            Engine.Build(() =>
            {
                Floor();
                var go = new GameObject("Ring");
                go.transform.position = new Vector2(0, 2f);
                var circle = go.AddComponent<CircleCollider2D>();
                circle.radius = 1.5f;
                // The ring's trigger circle of radius 1.5 around (0, 2) reaches down to the player
                // standing at (0, 0.5).
                circle.isTrigger = true;
                ring = go.AddComponent<RingScript>();
                ring.joint = go.AddComponent<HingeJoint2D>();
            });
            Player(new Vector2(0, 0.5f), ControlsMode.Manual);
            Seconds(1f);
            Assert.True(player.OnRing);
            // The ring holds the player within half a unit of its centre.
            Assert.True(Vector2.Distance(player.body.position, new Vector2(0, 2f)) < 0.5f);
            // Jumping off releases the player at once with velocity (8, 13), facing right.
            player.controller.JumpDown();
            Assert.False(player.OnRing);
            Approx.Equal(new Vector3(8, 13, 0), player.body.velocity);
            Assert.Equal(new Vector2(1, 0), player.controller.Direction);
            Assert.True(Until(() => player.OnFloor));

            // In full auto the player is put back at the ring. Within 0.2 s it is caught, and
            // within another 0.2 s it leaves by itself with an upward speed over 10.
            player.Control = ControlsMode.FullAuto;
            player.InitController();
            player.body.position = new Vector2(0, 2f);
            Assert.True(Until(() => player.OnRing, 0.2f));
            Assert.True(Until(() => !player.OnRing, 0.2f)); // jumps off on its own
            Assert.True(player.body.velocity.y > 10f);
        }

        [Fact]
        public void GumCatchesThePlayerAndLaunchesItOppositeThePull()
        {
            Camera cam = null;
            GumScript gum = null;
            CircleCollider2D catchArea = null;
            Engine.Build(() =>
            {
                cam = MainCamera(0, 3);
                var go = new GameObject("Gum");
                go.transform.position = new Vector2(0, 3);
                catchArea = go.AddComponent<CircleCollider2D>();
                catchArea.radius = 1f;
                catchArea.isTrigger = true;
                go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                gum = go.AddComponent<GumScript>();
                gum.line = go.AddComponent<LineRenderer>();
            });
            Player(new Vector2(0, 3.5f), ControlsMode.Manual);
            Seconds(1f);
            Assert.Same(gum, player.currentGum);
            // While the gum holds the player, its catch radius is widened to 100; release sets it
            // back to 1.
            Assert.Equal(100f, catchArea.radius);
            Assert.InRange(player.body.position.y, 0.5f, 3f); // held up by the gum's pull
            // Pressing at (−5, 3) on screen pulls the player to the left.
            PointerInput.Press(gum.gameObject, cam.WorldToScreenPoint(new Vector3(-5, 3, 0)));
            Seconds(0.5f);
            Assert.True(player.body.position.x < -1.5f);
            // Release launches the player to the right, opposite the pull, at a speed over 35,
            // with AccDelay 1 and the controller facing right.
            PointerInput.Release();
            Assert.Null(player.currentGum);
            Assert.Equal(1f, catchArea.radius);
            Assert.True(player.body.velocity.x > 35f);
            Assert.Equal(1f, player.AccDelay);
            Assert.Equal(1f, player.controller.Direction.x);
        }

        [Fact]
        public void TriggersOnTheRunSwitchControlDecorHintAndPortal()
        {
            Animator decor = null, hint = null;
            Engine.Build(() =>
            {
                Floor();
                // A trigger at x 3 switches the player's controls off while the player is inside
                // it.
                Box("No Control", new Vector2(3, 1), new Vector2(2, 2), true).AddComponent<DisableControlTrigger>();
                var item = Box("Bush", new Vector2(7, 1), new Vector2(1, 2), true);
                // Resources here is Unity's resource loader, since this class has no member of
                // that name.
                item.AddComponent<DecoreItemScript>().audioClip = Resources.Load<AudioClip>("Sounds/bush");
                decor = new GameObject("Leaves").AddComponent<Animator>();
                decor.transform.SetParent(item.transform, false);
                var text = new GameObject("Hint text").AddComponent<TextMeshPro>();
                hint = text.gameObject.AddComponent<Animator>();
                Box("Hint", new Vector2(10, 1), new Vector2(2, 2), true).AddComponent<GameHintScript>().text = text;
                var a = Box("Portal A", new Vector2(14, 1), new Vector2(1, 2), true).AddComponent<Portal>();
                var b = Box("Portal B", new Vector2(30, 1), new Vector2(1, 2), true).AddComponent<Portal>();
                a.targetPortal = b;
                b.targetPortal = a;
                Box("Falling Portal", new Vector2(-20, 1), new Vector2(1, 1)).AddComponent<Rigidbody2D>().gameObject.AddComponent<Portal>(); // lands on the floor
            });
            // With the default controls the player runs right through each trigger in turn, and
            // every wait is bounded to a second.
            Player(new Vector2(0, 0.5f));
            Assert.True(Until(() => player.controller.disabled, 1f));
            Assert.True(Until(() => !player.controller.disabled, 1f));
            Assert.True(Until(() => decor.GetBool("Activate"), 1f));
            Assert.True(Until(() => hint.GetBool("Show"), 1f));
            Assert.True(Until(() => !hint.GetBool("Show"), 1f));
            // Entering Portal A at x 14 puts the player at Portal B, near x 30.
            Assert.True(Until(() => player.transform.position.x > 29f, 1f));
            Assert.True(player.transform.position.x < 31f);
            Seconds(0.5f);
            Assert.True(player.transform.position.x > 33f); // went on, not back through B
            // No script threw, the falling portal on the floor included.
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SensorsFollowTheirToggleModes()
        {
            var outputs = new Dictionary<string, List<bool>>();
            var sensors = new Dictionary<string, Sensor>();
            Engine.Build(() =>
            {
                Floor();
                // Three trigger sensors stand at x 3, 6 and 9. Each reports its state to its own
                // list and has a 0.5 s up timeout.
                foreach (var (name, x, mode) in new[] { ("Normal", 3f, ToggleMode.Normal), ("Toggle", 6f, ToggleMode.Toggle), ("ManualOff", 9f, ToggleMode.ManualOff) })
                {
                    var sensor = Box(name, new Vector2(x, 1), new Vector2(1, 2), true).AddComponent<Sensor>();
                    sensor.mode = mode;
                    sensor.upTimeout = 0.5f;
                    var list = outputs[name] = new List<bool>();
                    sensor.StateOutput.AddListener(list.Add);
                    sensors[name] = sensor;
                }
                // A crate drops onto a shelf inside the Normal sensor.
                Box("Shelf", new Vector2(3, 1.6f), new Vector2(1, 0.2f));
                Box("Crate", new Vector2(3, 3), new Vector2(0.5f, 0.5f)).AddComponent<Rigidbody2D>();
            });
            Seconds(0.5f);
            Assert.Empty(outputs["Normal"]); // objects count only when asked to
            Player(new Vector2(0, 0.5f));
            // Once the player is past all three, Normal has gone on and off, Toggle is only on,
            // and ManualOff is on and still waiting.
            Assert.True(Until(() => player.transform.position.x > 10.5f));
            Assert.Equal(new[] { true, false }, outputs["Normal"]);
            Assert.Equal(new[] { true }, outputs["Toggle"]);
            Assert.Equal(new[] { true }, outputs["ManualOff"]);
            Seconds(0.6f);
            // Half a second after going on, ManualOff falls back off.
            Assert.Equal(new[] { true, false }, outputs["ManualOff"]);
            // Toggle and ForceUp together add a single false to the Toggle sensor's list.
            sensors["Toggle"].Toggle();
            sensors["Toggle"].ForceUp();
            Assert.Equal(new[] { true, false }, outputs["Toggle"]);
            sensors["ManualOff"].ForceDown(); // released after its timeout, as after a press
            // After ForceDown, ManualOff goes on at once and falls off after its 0.5 s timeout, so
            // it is on at 0.4 s and off by 0.6 s.
            Seconds(0.4f);
            Assert.Equal(new[] { true, false, true }, outputs["ManualOff"]);
            Seconds(0.2f);
            Assert.Equal(new[] { true, false, true, false }, outputs["ManualOff"]);
        }

        [Fact]
        public void TapsAndDragsAreForwardedToScriptEventsAndDelegates()
        {
            var tapper = new GameObject("Tap").AddComponent<TapEventHandler>();
            int taps = 0;
            tapper.OnTap.AddListener(() => taps++);
            // Holding mouse button 0 for two frames gives the first tap.
            Input.SetMouseButton(0, true);
            Frames(2);
            Input.SetMouseButton(0, false);
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
            Frames(1);
            Assert.Equal(1, taps); // a single finger does not count
            // Two fingers, one of them just down, give the second tap.
            Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began }, new Touch { fingerId = 1, phase = TouchPhase.Stationary });
            Frames(1);
            // After Disable, holding the same two fingers for another frame adds no tap.
            tapper.Disable();
            Frames(1);
            Input.SetTouches();
            Assert.Equal(2, taps);

            var redirect = new GameObject("Redirect").AddComponent<DragEventRedirect>();
            var seen = new List<string>();
            redirect.BeginDrag = e => seen.Add("begin");
            redirect.Drag = e => seen.Add("drag " + e.delta.x);
            redirect.EndDrag = e => seen.Add("end");
            redirect.Scroll = e => seen.Add("scroll");
            // A 30-pixel drag reaches the Drag delegate as a single delta of 30 between begin and
            // end, and the scroll follows after.
            PointerInput.Drag(redirect.gameObject, new Vector2(100, 100), new Vector2(130, 100));
            PointerInput.Scroll(redirect.gameObject, new Vector2(100, 100));
            Assert.Equal(new[] { "begin", "drag 30", "end", "scroll" }, seen);
        }
    }
}
