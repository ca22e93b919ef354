/*
 * Builds a small level around a player with fixed settings and checks how keys, touches and
 * trigger objects move it. PlayerSceneTest places a floor, a wall and a ledge, records the Jumped,
 * WallJump and Died events in the order they fire, and provides touch helpers that hold each touch
 * phase for one frame. PlayerTests run frames and read velocity, facing and the state flags
 * (OnFloor, OnWall, Pushing, Climb, OnRope). Speed checks use the same constants as the settings:
 * at most MaxRun, and at most RunAcc × Step change per frame, where Step is 0.02.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A player as the level scene holds it (body, circle collider, PlayerScript with its settings, and its view) on a
    /// floor whose top is y = 0, between a wall on the left (face x = -8, top y = 6) and a block on the right (face
    /// x = 8, top y = 4.5), under a game gravity of 30. It faces right, as SceneController places it.
    /// </summary>
    public abstract class PlayerSceneTest : PlayfieldTest
    {
        /// <summary>
        /// Filled by the handlers Spawn attaches; tests compare the whole sequence, so the order
        /// and the count both matter.
        /// </summary>
        protected readonly List<string> events = new List<string>();

        /// <summary>
        /// These mirror values placed in Settings, so the assertions and the player use the same
        /// numbers.
        /// </summary>
        protected const float MaxRun = 8f;
        protected const float RunAcc = 40f;
        protected const float JumpVelocity = 15f;
        protected const float WallFallClamp = 4f;

        protected static StateParams State(float acc, float brake, float max)
        {
            return new StateParams
            {
                linear = new Acc { Acceleration = acc, Brake = brake, Max = max },
                angular = new Acc { Acceleration = 3000f, Brake = 3000f, Max = 720f },
                inertia = 0.1f
            };
        }

        protected static PlayerSettings Settings()
        {
            // Pushing shares the floor's acceleration but is capped at 2, and the wall state is
            // capped at 4. One in-air jump is allowed.
            return new PlayerSettings
            {
                OnFloor = State(RunAcc, 40f, MaxRun),
                InAir = State(20f, 10f, MaxRun),
                Pushing = State(RunAcc, 40f, 2f),
                OnWall = State(20f, 20f, 4f),
                JumpVelocity = JumpVelocity,
                JumpVelocitySecondary = 10f,
                FallClamp = 10f,
                WallFallClamp = WallFallClamp,
                WallJumpVelocityX = 8f,
                WallJumpVelocityY = 15f,
                WallGlueVelocity = 0.5f,
                FloorGlueVelocity = 0.5f,
                InAirJumpCount = 1,
                WallJumpAccDelay = 0.3f
            };
        }

        /// <summary>
        /// Builds the level and the player at <paramref name="at"/> (extra adds objects to the level).
        /// </summary>
        protected PlayerScript Spawn(ControlsMode mode, Vector2 at, Action extra = null)
        {
            Player(at, mode, Settings(), () =>
            {
                // Floor: centre y -0.5, height 1, so its top is y = 0. Wall: centre x -8.5, width
                // 1, height 6 around y = 3, so its face is at x = -8 and its top at y = 6. Ledge:
                // centre x 10, width 4, height 4.5 around y = 2.25, so its face is at x = 8 and
                // its top at y = 4.5.
                Box("Floor", new Vector2(0, -0.5f), new Vector2(100, 1));
                Box("Wall", new Vector2(-8.5f, 3), new Vector2(1, 6));
                Box("Ledge", new Vector2(10, 2.25f), new Vector2(4, 4.5f));
                if (extra != null)
                    extra();
            });
            // The handlers are attached after Player has built the player, because player is set
            // there.
            player.Jumped += () => events.Add("Jumped");
            player.WallJump += () => events.Add("WallJump");
            player.Died += p => events.Add("Died");
            return player;
        }

        protected static void Touch(TouchPhase phase, float x, float y, int finger = 0)
        {
            // Replaces all touches with this single finger.
            Input.SetTouches(new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase });
        }

        /// <summary>A finger down and up at one point, one frame each.</summary>
        protected static void Tap(float x, float y)
        {
            Touch(TouchPhase.Began, x, y);
            Frames(1);
            Touch(TouchPhase.Ended, x, y);
            Frames(1);
            // Clearing the touches afterwards leaves no finger down for later frames.
            Input.SetTouches();
        }

        protected static void Swipe(float x1, float y1, float x2, float y2)
        {
            Touch(TouchPhase.Began, x1, y1);
            Frames(1);
            Touch(TouchPhase.Moved, x2, y2);
            Frames(1);
            Touch(TouchPhase.Ended, x2, y2);
            Frames(1);
            Input.SetTouches();
        }
    }

    public class PlayerTests : PlayerSceneTest
    {
        /// <summary>
        /// The physics step in seconds; with RunAcc 40 the speed may change by at most 0.8 per
        /// frame.
        /// </summary>
        private const float Step = 0.02f;

        /// <summary>Runs frames and gives the largest speed and the largest change of speed in a frame (at most one physics step).</summary>
        private void Watch(int frames, out float top, out float steepest)
        {
            top = 0;
            steepest = 0;
            for (int i = 0; i < frames; i++)
            {
                // The speed is read before the frame, so the change covers just that one frame.
                float last = player.Velocity.x;
                Frames(1);
                top = Mathf.Max(top, Mathf.Abs(player.Velocity.x));
                steepest = Mathf.Max(steepest, Mathf.Abs(player.Velocity.x - last));
            }
        }

        [Fact]
        public void ManualRunsWithTheKeysAndTheLeftStripsWithinItsCaps()
        {
            Spawn(ControlsMode.Manual, new Vector2(0, 0.5f));
            Input.SetKey(KeyCode.D, true);
            float top, steepest;
            Watch(30, out top, out steepest);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
            // At 0.8 per frame the speed reaches 8 in 10 frames, well within 30. The small
            // tolerances absorb float rounding.
            Assert.True(top <= MaxRun + 1e-4f && steepest <= RunAcc * Step + 1e-3f, top + " " + steepest);
            Assert.Equal(1f, player.LookDirection);

            Input.SetKey(KeyCode.D, false);
            // With a brake of 40 the speed falls from 8 to 0 in 10 steps, so 20 frames end at
            // exactly zero.
            Frames(20);
            Assert.Equal(0f, player.Velocity.x);

            Input.SetKey(KeyCode.A, true);
            Frames(30);
            Assert.Equal(-MaxRun, player.Velocity.x, 3);
            Assert.Equal(-1f, player.LookDirection);
            Input.SetKey(KeyCode.A, false);

            // 1.5 cm at 160 dpi is 94 pixels: a finger there steers left, one between it and mid-screen steers right
            Touch(TouchPhase.Stationary, 400, 300);
            Frames(40);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
            Touch(TouchPhase.Stationary, 40, 300);
            Frames(40);
            Assert.Equal(-MaxRun, player.Velocity.x, 3);
            // One finger steering left and one steering right cancel, which leaves no direction.
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(40, 300), phase = TouchPhase.Stationary },
                new Touch { fingerId = 1, position = new Vector2(400, 300), phase = TouchPhase.Stationary });
            Frames(2);
            Assert.Equal(Vector2.zero, player.ControllerDirection);
            // A device that reports no dpi steers as one of 160 dpi.
            Screen.Set(1280, 720, 0);
            Touch(TouchPhase.Stationary, 400, 300);
            Frames(2);
            // With dpi 0 treated as 160, x = 400 is still past the 94-pixel strip, so it steers
            // right.
            Assert.Equal(Vector2.right, player.ControllerDirection);
        }

        [Fact]
        public void TapAndHoldRunsOnlyWhileHeld()
        {
            Spawn(ControlsMode.AutoHoldRun, new Vector2(-6, 0.5f));
            Frames(10);
            // In this mode nothing runs until a touch sets the direction.
            Assert.Equal(0f, player.Velocity.x);

            // a swipe sets the way, then the run lasts as long as the finger stays down
            Touch(TouchPhase.Began, 700, 300);
            Frames(1);
            Touch(TouchPhase.Moved, 800, 300);
            Frames(1);
            Touch(TouchPhase.Stationary, 800, 300);
            Frames(40);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
            Touch(TouchPhase.Ended, 800, 300);
            Frames(1);
            Input.SetTouches();
            Frames(40);
            Assert.Equal(0f, player.Velocity.x);
            Assert.True(player.OnFloor);

            // No swipe this time: a finger held down alone runs in the direction set before, and
            // holding it makes no jump.
            Touch(TouchPhase.Began, 900, 300);
            Frames(1);
            Touch(TouchPhase.Stationary, 900, 300);
            Frames(40);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
            Assert.True(player.OnFloor);
            Touch(TouchPhase.Ended, 900, 300);
            Frames(1);
            Input.SetTouches();
            Frames(40);
            Assert.Equal(0f, player.Velocity.x);
            Assert.DoesNotContain("Jumped", events);
        }

        [Fact]
        public void AutoRunIsSteeredBySwipes()
        {
            Spawn(ControlsMode.Auto, new Vector2(0, 0.5f));
            Frames(10);
            Assert.Equal(0f, player.Velocity.x);
            // A finished swipe keeps the player running for the next 60 frames with no finger
            // down; a swipe back turns the run.
            Swipe(700, 300, 800, 300);
            Frames(60);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
            Swipe(800, 300, 700, 300);
            Frames(60);
            Assert.Equal(-MaxRun, player.Velocity.x, 3);
        }

        [Fact]
        public void FullAutoAlwaysRunsRight()
        {
            Spawn(ControlsMode.FullAuto, new Vector2(-5, 0.5f));
            float top, steepest;
            Watch(40, out top, out steepest);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
            Assert.True(top <= MaxRun + 1e-4f && steepest <= RunAcc * Step + 1e-3f);
            // In this mode a tap does not jump, so the vertical speed stays 0.
            Tap(1000, 300);
            Assert.Equal(0f, player.Velocity.y, 3);
        }

        [Fact]
        public void ADeathEndsTheSlowPhase()
        {
            Spawn(ControlsMode.FullAuto, new Vector2(-5, 0.5f));
            player.SlowMode(Color.green, 10f);
            Frames(40);
            // The slow phase caps the run at 0.3 × 8 = 2.4 until Kill and Init end it.
            Assert.Equal(MaxRun * 0.3f, player.Velocity.x, 3);
            player.Kill();
            player.Init();
            Frames(40);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
        }

        [Fact]
        public void JumpsFromTheFloorThenInTheAirWhileAirJumpsAreLeft()
        {
            Spawn(ControlsMode.Manual, new Vector2(0, 0.5f));
            Frames(5);
            Tap(1000, 300);
            Assert.Equal(new[] { "Jumped" }, events);
            // Over the two frames of the tap, gravity has taken the speed from 15 to somewhat
            // less, but it is still above 12.
            Assert.True(player.Velocity.y > 12f);

            Until(() => player.Velocity.y < 0);
            Touch(TouchPhase.Began, 1000, 300);
            Frames(1);
            // the second jump adds the height of the secondary jump (10²/60) to what is left of the first
            Assert.Equal(10f, player.Velocity.y, 1);
            Touch(TouchPhase.Ended, 1000, 300);
            Frames(1);
            Until(() => player.Velocity.y < 0);
            float before = player.Velocity.y;
            Tap(1000, 300);
            // InAirJumpCount is 1, so a third press has no effect and the fall continues. The air
            // jump raised no Jumped event, so the list still holds one.
            Assert.True(player.Velocity.y < before);
            Assert.Single(events);
            Assert.True(Until(() => player.OnFloor));
        }

        [Fact]
        public void AJumpPressedUpTo03SecondsBeforeLandingIsKept()
        {
            // Starting at y = 4.5, a press made while already falling faster than 2 is dropped:
            // landing brings no jump.
            Spawn(ControlsMode.Manual, new Vector2(0, 4.5f));
            Assert.True(Until(() => player.Velocity.y < -2f));
            Tap(1000, 300);
            Assert.True(Until(() => player.OnFloor));
            Frames(10);
            Assert.Empty(events);

            // up, the air jump at the top, and a press just before landing
            Tap(1000, 300);
            Until(() => player.Velocity.y < 0);
            Tap(1000, 300);
            Until(() => player.Velocity.y < 0);
            Assert.True(Until(() => player.Velocity.y < -13f));
            // A press made while falling faster than 13 is kept until landing. The second Jumped
            // comes from it, since the air jump raises no event.
            Tap(1000, 300);
            Assert.False(player.OnFloor);
            Assert.True(Until(() => player.Velocity.y > 0));
            Assert.Equal(new[] { "Jumped", "Jumped" }, events);
        }

        [Fact]
        public void SlidesDownAWallAndJumpsOffItTheOtherWay()
        {
            Spawn(ControlsMode.Auto, new Vector2(-5, 0.5f));
            // A swipe to the left runs the player from x = -5 into the wall's face at -8, where it
            // pushes.
            Swipe(800, 300, 700, 300);
            Assert.True(Until(() => player.Pushing));
            Tap(1000, 300);
            Assert.True(Until(() => player.OnWall));
            float slowest = 0;
            // slowest tracks the most negative vertical speed until the slide has taken the player
            // below y = 2.
            Until(() =>
            {
                slowest = Mathf.Min(slowest, player.Velocity.y);
                return player.Velocity.y < 0 && player.Position.y < 2f;
            });
            // clamped in FixedUpdate, before the physics step adds one step of gravity
            Assert.True(player.OnWall && slowest >= -WallFallClamp - 30f * Step - 1e-3f, slowest.ToString());

            Tap(1000, 300);
            Assert.Equal(new[] { "Jumped", "Jumped", "WallJump" }, events);
            // The jump off the wall uses WallJumpVelocityX, 8, away from the wall. The facing and
            // the controller's direction both turn right.
            Assert.Equal(8f, player.Velocity.x);
            Assert.Equal(1f, player.LookDirection);
            Assert.Equal(1f, player.controller.Direction.x);
            Frames(60);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
        }

        [Fact]
        public void GrabsALedgeThenLetsGoOrClimbsUp()
        {
            Spawn(ControlsMode.Manual, new Vector2(4, 0.5f));
            Input.SetKey(KeyCode.D, true);
            // Running right from x = 4 toward the ledge's face at x = 8, the jump is made just
            // before reaching it.
            Assert.True(Until(() => player.Position.x > 6.5f));
            Tap(1000, 300);
            Assert.True(Until(() => player.Climb));
            // The grab point lies on the ledge's face (x = 8), just under its top at 4.5; the last
            // state in the history holds the same point.
            Assert.Equal(8f, player.ClimbPoint.x, 3);
            Assert.InRange(player.ClimbPoint.y, 4f, 4.5f);
            Assert.Equal(player.ClimbPoint, player.stateHistory[player.stateHistory.Count - 1].ClimbPoint);
            Frames(10);
            // Ten frames later the player still hangs below that point.
            Assert.True(player.Climb && player.Position.y < player.ClimbPoint.y);

            // steering away lets go
            Input.SetKey(KeyCode.D, false);
            Input.SetKey(KeyCode.A, true);
            Frames(2);
            Assert.False(player.Climb);
            Assert.True(Until(() => player.OnFloor && player.Position.x < 5f));

            Input.SetKey(KeyCode.A, false);
            Input.SetKey(KeyCode.D, true);
            Assert.True(Until(() => player.Position.x > 6.5f));
            Tap(1000, 300);
            Assert.True(Until(() => player.Climb));
            // a tap while hanging climbs up
            Tap(1000, 300);
            Assert.True(Until(() => player.OnFloor && !player.Climb));
            Frames(10);
            // After climbing, the player stands on the ledge: above its top at 4.5 and past its
            // face at x = 8.
            Assert.True(player.OnFloor && player.Position.y > 4.9f && player.Position.x > 8f, player.Position.ToString());
        }

        [Fact]
        public void AHazardKillsUnlessImmortalAndInitBringsThePlayerBack()
        {
            // A trigger box at x = 2 carries KillOnCollision, and kills counts its kill events.
            Spawn(ControlsMode.Manual, new Vector2(0, 0.5f), () => Box("Spikes", new Vector2(2, 0.5f), new Vector2(1, 1), true).AddComponent<KillOnCollision>());
            int kills = 0;
            player.OnKillEvent.AddListener(() => kills++);
            var body = view.GetComponentInChildren<SpriteRenderer>();
            player.isImmortal = true;
            Input.SetKey(KeyCode.D, true);
            Assert.True(Until(() => kills > 0));
            Input.SetKey(KeyCode.D, false);
            // While immortal, touching the spikes raises the kill event but no Died event. The
            // body sprite starts flashing within 0.2 s.
            Assert.True(Until(() => !body.enabled, 0.2f));
            Assert.Empty(events);

            // the flashing ends the immortality after 1.3 s; the spikes then kill at the next step
            Assert.True(Until(() => player.IsDead, 1.5f));
            Assert.True(body.enabled && !player.isImmortal);
            // A dead player's body is static; Init below makes it dynamic again.
            Assert.Equal(RigidbodyType2D.Static, player.body.bodyType);
            player.Kill();
            Assert.Equal(new[] { "Died" }, events);

            player.Init();
            Assert.False(player.IsDead);
            Assert.Equal(RigidbodyType2D.Dynamic, player.body.bodyType);
        }

        [Fact]
        public void TriggerCommandsJumpOnceAndTurnTheRunOnce()
        {
            JumpCommand jump = null;
            TurnLeftCommand left = null;
            TurnRightCommand right = null;
            // The player starts at x = -5.5 running right. It meets Jump at -4 and Left at 5, and
            // Right at -6.5 only on the way back.
            Spawn(ControlsMode.FullAuto, new Vector2(-5.5f, 0.5f), () =>
            {
                jump = Box("Jump", new Vector2(-4, 1), new Vector2(0.5f, 2), true).AddComponent<JumpCommand>();
                left = Box("Left", new Vector2(5, 1), new Vector2(0.5f, 2), true).AddComponent<TurnLeftCommand>();
                right = Box("Right", new Vector2(-6.5f, 1), new Vector2(0.5f, 2), true).AddComponent<TurnRightCommand>();
            });
            Assert.True(Until(() => events.Count > 0));
            // The jump trigger turns itself off once used.
            Assert.False(jump.enabled);
            Assert.True(Until(() => player.controller.Direction.x < 0));
            Assert.True(player.Position.x > 4f && !left.enabled);
            // After turning left, the player runs back past x = -5.5 to the right trigger, which
            // turns it around and also switches off.
            Assert.True(Until(() => player.controller.Direction.x > 0, 4f));
            Assert.True(player.Position.x < -5.5f && !right.enabled);
            Frames(60);
            // Sixty more frames pass the used triggers again with no second jump and no turn.
            Assert.Equal(new[] { "Jumped" }, events);
            Assert.Equal(MaxRun, player.Velocity.x, 3);
        }

        [Fact]
        public void ClimbUpCommandClimbsWhileHanging()
        {
            // Once the player hangs from the ledge, the trigger by its face makes it climb without
            // a tap.
            Spawn(ControlsMode.Manual, new Vector2(4, 0.5f), () => Box("ClimbUp", new Vector2(7.5f, 3.5f), new Vector2(1, 2), true).AddComponent<ClimbUpCommand>());
            Input.SetKey(KeyCode.D, true);
            Assert.True(Until(() => player.Position.x > 6.5f));
            Tap(1000, 300);
            Assert.True(Until(() => player.Climb));
            Assert.True(Until(() => player.OnFloor && player.Position.y > 4.9f));
        }

        [Fact]
        public void ControlIsOffInsideADisableControlTrigger()
        {
            // The trigger spans x = -2 to 2; inside it the controller is disabled.
            Spawn(ControlsMode.Auto, new Vector2(-5, 0.5f), () => Box("NoControl", new Vector2(0, 1), new Vector2(4, 2), true).AddComponent<DisableControlTrigger>());
            Swipe(700, 300, 800, 300);
            Assert.True(Until(() => player.OnFloor && player.Position.x > -1f));
            Assert.True(player.controller.disabled);
            // The swipe back is ignored inside the trigger, while the tap still yields a Jumped.
            // The run carries on past x = 2.5, beyond the trigger, where control returns.
            Swipe(800, 300, 700, 300);
            Tap(1000, 300);
            Assert.Equal(new[] { "Jumped" }, events);
            Assert.True(Until(() => player.Position.x > 2.5f));
            Assert.False(player.controller.disabled);
            Swipe(800, 300, 700, 300);
            Assert.True(Until(() => player.Velocity.x < 0));
        }

        [Fact]
        public void HangsOnARopeAtTheLengthItCaughtItAndJumpsOff()
        {
            RopeScript rope = null;
            Spawn(ControlsMode.Manual, new Vector2(-7, 0.5f), () =>
            {
                var go = Box("Rope", new Vector2(-3, 7), new Vector2(0.5f, 4), true);
                // With centre y = 7 and offset -3, the catch area is centred at y = 4 and spans y
                // = 2 to 6 around x = -3.
                go.GetComponent<BoxCollider2D>().offset = new Vector2(0, -3);
                rope = go.AddComponent<RopeScript>();
            });
            Input.SetKey(KeyCode.D, true);
            Assert.True(Until(() => player.Position.x > -5.5f));
            Tap(1000, 300);
            Assert.True(Until(() => player.OnRope));
            Assert.Same(rope, player.currentRope);
            // The distance to the rope's anchor at the moment of the catch must stay the same, to
            // two decimals, over 30 frames.
            float length = Vector2.Distance(player.Position, rope.transform.position);
            Frames(30);
            Assert.Equal(length, Vector2.Distance(player.Position, rope.transform.position), 2);
            Assert.Equal((Vector2)rope.transform.position, player.RopePointPosition.Value);

            Tap(1000, 300);
            Assert.False(player.OnRope);
            Assert.Null(player.currentRope);
            // Jumping off leaves the rope and sends the player up faster than 13.
            Assert.True(player.Velocity.y > 13f);
            Assert.True(Until(() => player.OnFloor));
        }

        [Fact]
        public void OnlyTheManualControllerShowsTheManualControls()
        {
            GameObject manual = null;
            // Adds a HUD whose GameSceneUI points at a separate "Manual UI" object, kept in manual
            // so the test can check whether it is active.
            Engine.Build(() => manual = new GameObject("HUD").AddComponent<GameSceneUI>().ManualUI = new GameObject("Manual UI"));
            Spawn(ControlsMode.Manual, new Vector2(0, 0.5f));
            Assert.True(manual.activeSelf);
            player.Control = ControlsMode.Auto;
            // InitController applies the new Control value, which hides the manual UI and replaces
            // the manual controller.
            player.InitController();
            Assert.False(manual.activeSelf);
            // the manual controller is gone: the keys no longer steer
            Input.SetKey(KeyCode.D, true);
            Frames(20);
            Assert.Equal(0f, player.Velocity.x);
        }
    }
}
