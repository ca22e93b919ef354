/*
 * Runs two simple components through the Engine frame loop: Smoke, which plays its particles when
 * created and removes itself later, and PingPongScript, an enemy that moves and hums only in the
 * Action state.
 */
using Assets.Scripts.GameV2.Objects.Enemy;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>First-commit components that need nothing but the engine, run as the engine runs them.</summary>
    public class EngineComponentsTests : EngineTest
    {
        [Fact]
        public void SmokePlaysOnAwakeAndIsGoneTwoSecondsLater()
        {
            var prefab = Engine.Prefab(() =>
            {
                var go = new GameObject("Smoke");
                var particles = go.AddComponent<ParticleSystem>();
                var smoke = go.AddComponent<Smoke>();
                // The private _smoke field is filled through reflection, as it would be from the
                // Inspector.
                typeof(Smoke).GetField("_smoke", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(smoke, particles);
                return go;
            });
            // Only the copy has been awakened, so its particles play while the prefab's stay
            // stopped.
            var instance = Object.Instantiate(prefab);
            Assert.True(instance.GetComponent<ParticleSystem>().isPlaying);
            Assert.False(prefab.GetComponent<ParticleSystem>().isPlaying);
            // The two-second lifetime follows scaled time: at half speed it lasts 4 s of frames,
            // so the object is still there at 3.9 s and gone by 4.1 s.
            Time.timeScale = 0.5f;
            Seconds(3.9f);
            Assert.True(instance);
            Seconds(0.2f);
            Assert.False(instance);
        }

        [Fact]
        public void PingPongMovesAndSoundsOnlyInAction()
        {
            GameObject go = null;
            Engine.Build(() =>
            {
                go = new GameObject("PingPong");
                go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                go.AddComponent<BoxCollider2D>();
                var hum = go.AddComponent<AudioSource>();
                hum.clip = Resources.Load<AudioClip>("Sounds/hum");
                hum.loop = true;
                go.AddComponent<PingPongScript>().initialVelocity = new Vector2(2, 0);
            });
            var enemy = go.GetComponent<PingPongScript>();
            var audio = go.GetComponent<AudioSource>();
            // In IDLE the body stays at the origin and the looping hum stays silent.
            enemy.SetState(EnemyState.IDLE);
            Seconds(0.5f);
            Assert.Equal(Vector3.zero, go.transform.position);
            Assert.False(audio.isPlaying);
            // Entering Action starts the hum at once, without waiting for a frame.
            enemy.SetState(EnemyState.Action);
            Assert.True(audio.isPlaying);
            // At the initial velocity of 2 along x, one second of Action moves it about 2 units;
            // Pause then stops the sound.
            Seconds(1f);
            Assert.Equal(2f, go.transform.position.x, 1);
            enemy.SetState(EnemyState.Pause);
            Assert.False(audio.isPlaying);
        }
    }
}
