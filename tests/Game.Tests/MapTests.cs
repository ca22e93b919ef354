/*
 * Loads each of the example's map scenes by name and plays it the way the level scene does: the
 * map's settings are applied, the player is put at the start point and every enemy is switched to
 * its action state. The player then runs right and jumps at given x positions until the nut is
 * taken. A second test builds a map with two checkpoints and checks that walking back over an
 * earlier one leaves the map's record on the later one.
 */
using System.Linq;
using Assets.Scripts.GameV2.Objects.Enemy;
using Example;
using RaceForNuts.Objects;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The example's map scenes, played as the level scene plays them, and the map's checkpoint record.</summary>
    public class MapTests : PlayfieldTest
    {
        /// <summary>
        /// Each row gives the scene name, the x positions at which to jump, and the coins expected
        /// on that run.
        /// </summary>
        [Theory]
        [InlineData("Map1", new[] { 10.5f }, 4)]
        [InlineData("Map2", new[] { 8f }, 4)]
        public void EachMapLoadsByNameAndIsCompletedRunningRightAndJumping(string name, float[] jumps, int coins)
        {
            // Registering the maps must come first so that LoadScene can find them by name; the
            // one frame after it lets the load take effect before the map is searched for.
            Maps.Register();
            SceneManager.LoadScene(name);
            Frames(1);
            var map = Object.FindObjectOfType<MapScript>();
            Assert.Equal(name, map.gameObject.scene.name);
            // What the level scene does once the map is ready: its settings, the player at the start, the enemies on.
            var start = map.GetComponentInChildren<LevelStartPoint>();
            Player(start.transform.position, map.settings.playerControl);
            player.settings = map.settings.playerSettings;
            Physics2D.gravity = map.settings.gravity;
            foreach (var enemy in Object.FindObjectsOfType<BaseEnemy>())
                enemy.SetState(EnemyState.Action);
            // Taking the nut is the map's goal, so this counter becomes 1 when the run is
            // completed.
            int goals = 0;
            player.OnPlayerTakeNut += p => goals++;

            // D is held for the whole run so the player keeps running right; at each x a touch
            // begins and then ends one frame later, and the touches are cleared so that no touch
            // carries into the next frame.
            Input.SetKey(KeyCode.D, true);
            foreach (var x in jumps)
            {
                Assert.True(Until(() => player.transform.position.x >= x));
                Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(1000, 300), phase = TouchPhase.Began });
                Frames(1);
                Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(1000, 300), phase = TouchPhase.Ended });
                Frames(1);
                Input.SetTouches();
            }
            // Waits up to 6 seconds for either the goal or a death, so that a failed run ends the
            // wait early.
            Assert.True(Until(() => goals > 0 || player.IsDead, 6f));
            Input.SetKey(KeyCode.D, false);
            Assert.False(player.IsDead);
            Assert.Equal(1, goals);
            Assert.Equal(coins, map.CoinsCollected);
            Assert.Equal(1, map.ManaCollected);
            Assert.Equal(1, map.NutsCollected);
            Assert.NotNull(map.lastCheckpoint);
        }

        [Fact]
        public void ACheckpointTellsItsMapOnlyTheFirstTime()
        {
            // Both checkpoints are children of the map, which is the only way the assertions can
            // see them report to it.
            MapScript map = null;
            CheckPoint first = null, second = null;
            Engine.Build(() =>
            {
                map = new GameObject("Map").AddComponent<MapScript>();
                Floor().transform.SetParent(map.transform);
                first = Box("CheckPoint 1", new Vector2(3, 1), new Vector2(1, 2), true).AddComponent<CheckPoint>();
                second = Box("CheckPoint 2", new Vector2(6, 1), new Vector2(1, 2), true).AddComponent<CheckPoint>();
                first.transform.SetParent(map.transform);
                second.transform.SetParent(map.transform);
            });
            Player(new Vector2(0, 0.5f));
            Assert.True(Until(() => map.lastCheckpoint == first, 1f));
            Assert.True(Until(() => map.lastCheckpoint == second, 1f));
            // Flipping turns the player back; x < 2 means the player has passed the first
            // checkpoint at x = 3 again, and the record must still be the second one.
            player.controller.Flip();
            Assert.True(Until(() => player.transform.position.x < 2f));
            Assert.Same(second, map.lastCheckpoint);
        }
    }
}
