/*
 * Builds hazards and enemies in code and switches them between the IDLE, Action and Pause states,
 * with frames run in between; Wire.Set fills their private serialized fields by name. The first
 * tests check animator flags, timers, shots and movement on their own; the later ones put a player
 * on a floor and check deaths, top speeds, pulls and pushes, using Until to wait for a condition.
 */
using Assets.RaceForNuts.Objects.Enemy;
using Assets.Scripts.GameV2;
using Assets.Scripts.GameV2.Objects.Enemy;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Hazards and enemies under the IDLE/Action/Pause states that SceneController gives every BaseEnemy.</summary>
    public class HazardTests : PlayfieldTest
    {
        [Fact]
        public void SpikesWaitForTheFirstActionThenCycleAndFreezeInPause()
        {
            Animator animator = null;
            Spikes spikes = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Spikes");
                animator = go.AddComponent<Animator>();
                spikes = go.AddComponent<Spikes>();
                Wire.Set(spikes, "_animator", animator);
                Wire.Set(spikes, "_awaitInOff", 0.5f);
                Wire.Set(spikes, "_animationSpeed", 2f);
            });
            // Before the first Action the spikes keep showing idle, whatever time passes.
            Seconds(1f);
            Assert.True(animator.GetBool("idle"));
            // Action clears idle and sets the animator to the configured speed of 2.
            spikes.SetState(EnemyState.Action);
            Assert.False(animator.GetBool("idle"));
            Assert.Equal(2f, animator.speed);
            spikes.SetState(EnemyState.IDLE); // the end of the animation's cycle
            Assert.True(animator.GetBool("idle"));
            // After an IDLE the spikes wait _awaitInOff (0.5 s): idle holds at 0.4 s and is
            // cleared by 0.6 s.
            Seconds(0.4f);
            Assert.True(animator.GetBool("idle"));
            Seconds(0.2f);
            Assert.False(animator.GetBool("idle"));
            // Pause freezes the animation by setting the animator speed to 0.
            spikes.SetState(EnemyState.Pause);
            Assert.Equal(0f, animator.speed);
        }

        [Fact]
        public void CannonFiresAfterItsWaitAndTheBulletSmokesAndVanishesOnAHit()
        {
            var smokePrefab = Engine.Prefab(() =>
            {
                var go = new GameObject("Smoke");
                Wire.Set(go.AddComponent<Smoke>(), "_smoke", go.AddComponent<ParticleSystem>());
                return go;
            });
            var bulletPrefab = Engine.Prefab(() =>
            {
                var go = new GameObject("Bullet");
                go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                go.AddComponent<CircleCollider2D>().radius = 0.2f;
                Wire.Set(go.AddComponent<CannonProjectile>(), "Smoke", smokePrefab.GetComponent<Smoke>());
                return go;
            });
            CannonGun cannon = null;
            Animator animator = null;
            ParticleSystem flash = null;
            Engine.Build(() =>
            {
                Box("Wall", new Vector2(5, 0), new Vector2(1, 4));
                var go = new GameObject("Cannon");
                animator = go.AddComponent<Animator>();
                flash = go.AddComponent<ParticleSystem>();
                var muzzle = new GameObject("bulletPosition");
                muzzle.transform.SetParent(go.transform, false);
                muzzle.transform.localPosition = new Vector3(1, 0, 0);
                cannon = go.AddComponent<CannonGun>();
                Wire.Set(cannon, "_animator", animator);
                Wire.Set(cannon, "_smoke", flash);
                Wire.Set(cannon, "_bullet", bulletPrefab.GetComponent<Rigidbody2D>());
                Wire.Set(cannon, "_bulletPosition", muzzle.transform);
                Wire.Set(cannon, "_awaitTimer", 0.5f);
                Wire.Set(cannon, "_linearSpeed", new Vector2(10, 0));
            });
            cannon.SetState(EnemyState.Action);
            // The cannon waits _awaitTimer (0.5 s) in Action before starting its shot animation:
            // idle holds at 0.4 s and is cleared at 0.6 s.
            Seconds(0.4f);
            Assert.True(animator.GetBool("idle"));
            Seconds(0.2f);
            Assert.False(animator.GetBool("idle")); // the shot animation runs, its event fires Shot
            // No animation clip runs here, so the test calls Shot itself in place of the animation
            // event.
            cannon.Shot();
            Assert.True(flash.isPlaying);
            Assert.True(animator.GetBool("idle"));
            // Idle set by Shot stays on for the frames that follow, because the next shot starts
            // only after a fresh 0.5 s wait.
            Frames(2);
            Assert.True(animator.GetBool("idle")); // the next shot waits its own wait
            var bullet = Object.FindObjectOfType<CannonProjectile>();
            // The bullet leaves the muzzle, at (1, 0) relative to the cannon, at _linearSpeed (10,
            // 0).
            Assert.Equal(new Vector2(10, 0), bullet.GetComponent<Rigidbody2D>().velocity);
            // From x 1 at 10 per second the bullet reaches the wall's face at x 4.5 in about a
            // third of a second, so within 0.5 s it is gone, and the next wait has ended, so the
            // next shot has started.
            Seconds(0.5f);
            Assert.False(animator.GetBool("idle"));
            Assert.False(bullet);
            var smoke = Object.FindObjectOfType<Smoke>();
            // The smoke appears where the bullet hit, near the wall's face.
            Assert.InRange(smoke.transform.position.x, 3.5f, 4.5f);
            // The smoke removes itself two seconds after it appears.
            Seconds(2.1f);
            Assert.False(smoke);
        }

        [Fact]
        public void BreakableBlockBreaksOnlyOnceTheEnemiesAct()
        {
            DestructableBlockScript block = null;
            Engine.Build(() =>
            {
                var go = Box("Block", Vector2.zero, new Vector2(2, 1));
                block = go.AddComponent<DestructableBlockScript>();
                block.animator = go.AddComponent<Animator>();
                block.time = 0.5f;
                var ball = new GameObject("Ball");
                // The ball falls onto the block and keeps touching it from then on.
                ball.transform.position = new Vector2(0, 2);
                ball.AddComponent<Rigidbody2D>();
                ball.AddComponent<CircleCollider2D>().radius = 0.5f;
            });
            // In IDLE a second of contact does not break the block.
            block.SetState(EnemyState.IDLE);
            Seconds(1f);
            Assert.False(block.animator.GetBool("Destructed"));
            // In Action the contact breaks the block on the next frame.
            block.SetState(EnemyState.Action);
            Frames(1);
            Assert.True(block.animator.GetBool("Destructed"));
            // The block is destroyed after block.time (0.5 s): it is still there after 1 + 24
            // frames, just over 0.4 s, and gone after 12 more.
            Seconds(0.4f);
            Assert.True(block);
            Seconds(0.2f);
            Assert.False(block);
        }

        [Fact]
        public void PatrolRunsItsLineBothWaysWithPausesFlipsAndEvents()
        {
            MovePathEnemy enemy = null;
            Transform mover = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Patrol");
                mover = new GameObject("Mover").transform;
                mover.SetParent(go.transform, false);
                new GameObject("Sprite").transform.SetParent(mover, false);
                enemy = go.AddComponent<MovePathEnemy>();
                enemy.MoveObject = mover.gameObject;
                enemy.Animator = go.AddComponent<Animator>();
                enemy.MoveDirection = Direction.Horizontal;
                enemy.Distance = 2f;
                enemy.Speed = 2f; // 0.1 a step with the curve at 1
                enemy.Pause = 0.1f;
                Wire.Set(enemy, "_curve", new AnimationCurve(new Keyframe(0, 1), new Keyframe(10, 1)));
            });
            var ends = new System.Collections.Generic.List<Vector3>();
            var starts = new System.Collections.Generic.List<Vector3>();
            enemy.OnFinalDestination.AddListener(() => ends.Add(mover.localPosition));
            enemy.OnStartDestination.AddListener(() => starts.Add(mover.localPosition));
            var sprite = mover.GetChild(0);
            // The sprite is already mirrored before any state is set.
            Assert.Equal(-1f, sprite.localScale.x);
            // In IDLE the mover stays at the start and the animator's isIdle is set.
            enemy.SetState(EnemyState.IDLE);
            Seconds(0.5f);
            Assert.True(enemy.Animator.GetBool("isIdle"));
            Assert.Equal(Vector3.zero, mover.localPosition);
            // The test only requires the mover to be between 0.5 and 1.5 along the line after 0.2
            // s of Action.
            enemy.SetState(EnemyState.Action);
            Seconds(0.2f);
            var halfway = mover.localPosition;
            Assert.InRange(halfway.x, 0.5f, 1.5f);
            // Pause holds the mover exactly where it stopped.
            enemy.SetState(EnemyState.Pause);
            Seconds(0.5f);
            Assert.Equal(halfway, mover.localPosition);
            enemy.SetState(EnemyState.Action);
            // The remaining way to x 2 raises OnFinalDestination once, with the end position, and
            // the sprite turns to face back.
            Seconds(0.5f);
            Assert.Equal(new[] { new Vector3(2, 0, 0) }, ends);
            Assert.Equal(1f, sprite.localScale.x);
            // After the 0.1 s pause it runs back to the origin, raises OnStartDestination, and
            // turns the sprite again.
            Seconds(0.6f);
            Assert.Equal(new[] { Vector3.zero }, starts);
            Assert.Equal(-1f, sprite.localScale.x);
            // Enabled again partway, starting in Pause: it goes on to the end
            Seconds(0.1f);
            Assert.InRange(mover.localPosition.x, 0.1f, 1.9f);
            // Re-enabled midway with StartPhase set to Pause, it still goes on to the far end, so
            // a second end event comes within a second.
            enemy.StartPhase = MovePhase.Pause;
            enemy.enabled = false;
            enemy.enabled = true;
            Assert.True(Until(() => ends.Count == 2, 1f));
        }

        [Fact]
        public void TouchKillsExceptWhileTheRedSprayLasts()
        {
            Engine.Build(() =>
            {
                Floor();
                // The red spray sits before the first killer, and its protection lasts past the
                // first killer at x 5 but not to the second at x 30.
                Box("Red", new Vector2(2, 0.5f), new Vector2(1, 1), true).AddComponent<RedSpray>();
                Box("Killer", new Vector2(5, 0.25f), new Vector2(1, 0.5f), true).AddComponent<KillOnCollision>();
                Box("Killer 2", new Vector2(30, 0.25f), new Vector2(1, 0.5f), true).AddComponent<KillOnCollision>();
            });
            Player(new Vector2(0, 0.5f));
            int deaths = 0;
            player.Died += p => deaths++;
            // After a second the player has passed the first killer alive.
            Seconds(1f);
            Assert.True(player.transform.position.x > 6f);
            Assert.False(player.IsDead);
            // The second killer kills once; the body is then made static, so it stops near x 30.
            Assert.True(Until(() => player.IsDead));
            Assert.Equal(1, deaths);
            Assert.InRange(player.transform.position.x, 28.5f, 30.5f);
            Assert.Equal(RigidbodyType2D.Static, player.body.bodyType);
        }

        [Fact]
        public void GreenSprayAndSpeedZonesSetTheTopSpeed()
        {
            Engine.Build(() =>
            {
                Floor();
                Box("Green", new Vector2(0, 0.5f), new Vector2(1, 1), true).AddComponent<GreenSpray>();
            });
            // The player starts in Manual and is switched to FullAuto only after two frames, after
            // which InitController is called to apply the new mode.
            Player(new Vector2(0, 0.5f), ControlsMode.Manual);
            Frames(2);
            player.Control = ControlsMode.FullAuto;
            player.InitController();
            // Top speed is 3 after one second and 10 after another 2.5 s.
            Seconds(1f);
            Assert.Equal(3f, player.body.velocity.x, 1);
            Seconds(2.5f);
            Assert.Equal(10f, player.body.velocity.x, 1);
            // The zone is centred 22 ahead and is 40 wide, so its edge is 2 ahead of the player,
            // reached within the second at speed 10, and its 1.5 multiplier raises 10 to 15.
            Engine.Build(() => Box("Fast", player.transform.position + new Vector3(22, 0.5f), new Vector2(40, 1), true)
                .AddComponent<PlayerSpeedChange>().Multiplier = 1.5f);
            Seconds(1f);
            Assert.Equal(15f, player.body.velocity.x, 1);
        }

        [Fact]
        public void DragEnemyKeepsPullingThePlayerAfterTheFirstTouch()
        {
            Engine.Build(() =>
            {
                Floor();
                var go = new GameObject("Drag");
                go.transform.position = new Vector2(-5, 0.5f);
                var area = go.AddComponent<BoxCollider2D>();
                area.isTrigger = true;
                // With the offset the trigger is centred at x 1 and spans x 0 to 2, so the player
                // at x 0 touches its edge at the start.
                area.offset = new Vector2(6, 0);
                area.size = new Vector2(2, 2);
                go.AddComponent<DragEnemy>().dragVelocity = 1f;
            });
            Player(new Vector2(0, 0.5f));
            Assert.True(Until(() => player.transform.position.x < -3f, 2f)); // out of the area, still drawn to the enemy
        }

        [Fact]
        public void PursuerChasesInActionWithinItsRadiusAndKillsOnTouch()
        {
            Pursuer Make(string name, Vector2 at)
            {
                var go = new GameObject(name);
                go.transform.position = at;
                var circle = go.AddComponent<CircleCollider2D>();
                circle.radius = 0.4f;
                circle.isTrigger = true;
                go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                new GameObject("Sprite").transform.SetParent(go.transform, false);
                var pursuer = go.AddComponent<Pursuer>();
                pursuer.animator = go.AddComponent<Animator>();
                pursuer.DistanceForPursue = 4f;
                pursuer.Speed = 4f;
                return pursuer;
            }
            Pursuer near = null, far = null;
            Engine.Build(() =>
            {
                Floor();
                // With the player at (0, 0.5) the near pursuer is about 3.9 away, inside the 4
                // radius, and the far one over 12 away.
                near = Make("Near", new Vector2(3, 3));
                far = Make("Far", new Vector2(12, 3));
            });
            Player(new Vector2(0, 0.5f), ControlsMode.Manual);
            int deaths = 0;
            player.Died += p => deaths++;
            // IDLE and Pause leave the near pursuer where it was placed.
            near.SetState(EnemyState.IDLE);
            Seconds(0.5f);
            near.SetState(EnemyState.Pause);
            Seconds(0.5f);
            Assert.Equal(new Vector3(3, 3, 0), near.transform.position);
            // In Action the near pursuer takes the player as target and moves left towards it, and
            // its touch kills once.
            near.SetState(EnemyState.Action);
            far.SetState(EnemyState.Action);
            Frames(4);
            Assert.True(near.animator.GetBool("HasTarget"));
            Assert.True(near.GetComponent<Rigidbody2D>().velocity.x < 0f);
            Assert.True(Until(() => player.IsDead, 2f));
            Assert.Equal(1, deaths);
            // The far pursuer, out of range, neither moves nor takes a target.
            Assert.Equal(new Vector3(12, 3, 0), far.transform.position);
            Assert.False(far.animator.GetBool("HasTarget"));
        }

        [Fact]
        public void PusherLaunchesAlongItsRightAndTurnsThePlayer()
        {
            Animator animator = null;
            Engine.Build(() =>
            {
                Floor();
                var pad = Box("Pusher", new Vector2(3, 0.5f), new Vector2(1, 1), true);
                // Turned 135 degrees, the pad's right points up and to the left, (-1, 1) / √2.
                pad.transform.eulerAngles = new Vector3(0, 0, 135);
                var pusher = pad.AddComponent<Pusher>();
                pusher.Power = 15f;
                pusher.animator = animator = pad.AddComponent<Animator>();
            });
            Player(new Vector2(0, 0.5f));
            Assert.True(Until(() => animator.GetBool("Push"), 1f));
            // With Power 15 the launch is about (-10.6, 10.6), checked to within 1.5.
            Approx.Equal(new Vector3(-15, 15, 0) / Mathf.Sqrt(2), player.body.velocity, 1.5f);
            // The push also turns the player to face left.
            Assert.Equal(new Vector2(-1, 0), player.controller.Direction);
            Assert.True(Until(() => !animator.GetBool("Push"), 1f));
            Assert.True(player.transform.position.y > 1f);
        }
    }
}
