/*
 * Builds coins, nuts, mana and hollows as trigger colliders in the playfield and runs a player
 * through them, recording the player's events and the global taken events. Items are built inside
 * Engine.Build and the player is added afterwards. The tests check that each item is taken only
 * once and not by a dead player, that a hollow counts as the goal only when no nut remains, and
 * that taps and drags act on items only in full-auto control.
 */
using System.Collections.Generic;
using Assets.RaceForNuts.Objects;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>Coins, nuts, mana and the hollow, taken by the player that runs through them.</summary>
    public class PickupTests : PlayfieldTest
    {
        /// <summary>
        /// Every pickup is a trigger circle placed at the given point, so the player passes through
        /// it and the item component sees the overlap.
        /// </summary>
        private static T Item<T>(string name, Vector2 at, float radius = 0.4f) where T : Collectable
        {
            var go = new GameObject(name);
            go.transform.position = at;
            var trigger = go.AddComponent<CircleCollider2D>();
            trigger.radius = radius;
            trigger.isTrigger = true;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Coins and nuts get an Animator because taking them sets its "Take" flag, which the tests
        /// read.
        /// </summary>
        private static CoinScript Coin(Vector2 at)
        {
            var coin = Item<CoinScript>("Coin", at);
            coin.animator = coin.gameObject.AddComponent<Animator>();
            return coin;
        }

        /// <summary>
        /// Besides its 0.6 trigger the nut has a solid 0.3 collider and a Rigidbody2D, so it falls
        /// and rests on the floor with its centre at y = 0.3.
        /// </summary>
        private static NutScript Nut(Vector2 at)
        {
            var nut = Item<NutScript>("Nut", at, 0.6f);
            nut.gameObject.AddComponent<CircleCollider2D>().radius = 0.3f;
            nut.gameObject.AddComponent<Rigidbody2D>();
            nut.animator = nut.gameObject.AddComponent<Animator>();
            return nut;
        }

        [Fact]
        public void TouchingCoinNutAndManaTakesEachOnceButNotWhenDead()
        {
            CoinScript coin = null;
            NutScript nut = null;
            ManaScript mana = null;
            Engine.Build(() =>
            {
                Floor();
                coin = Coin(new Vector2(3, 0.5f));
                nut = Nut(new Vector2(6, 0.3f));
                mana = Item<ManaScript>("Mana", new Vector2(9, 0.5f));
            });
            Player(new Vector2(0, 0.5f));
            var events = new List<string>();
            player.CoinTaken += (p, c) => events.Add("coin " + c.name);
            player.OnPlayerTakeNut += p => events.Add("nut");
            player.OnPlayerTakeMana += p => events.Add("mana");
            int collected = 0;
            // Counts the global taken event alongside the player's own events; the returned action
            // unsubscribes at the end.
            var unsubscribe = GlobalEventBus.Subscribe<Collectable.CollectableTaked>(e => collected++);
            Seconds(2f);
            Assert.Equal(new[] { "coin Coin", "nut", "mana" }, events);
            Assert.Equal(3, collected);
            Assert.True(coin.taken && nut.taken && mana.taken);
            Assert.True(coin.animator.GetBool("Take"));
            Assert.True(nut.animator.GetBool("Take"));
            Assert.False(mana.gameObject.activeSelf);
            // Running back over the same items adds no events, so each item is taken only once.
            player.controller.Flip();
            Assert.True(Until(() => player.transform.position.x < 2f));
            Assert.Equal(3, events.Count);

            // A coin dropped from 2 units above a dead player falls past the player without being
            // taken and without adding any event.
            player.Kill();
            CoinScript falling = null;
            Engine.Build(() =>
            {
                falling = Coin(player.transform.position + Vector3.up * 2);
                falling.gameObject.AddComponent<Rigidbody2D>();
            });
            Seconds(1f);
            Assert.True(falling.transform.position.y < player.transform.position.y);
            Assert.False(falling.taken);
            Assert.Equal(3, events.Count);
            unsubscribe();
        }

        [Fact]
        public void TheHollowCountsAsTheNutOnlyWhenNoNutIsLeft()
        {
            NutScript nut = null;
            HollowScript second = null;
            Engine.Build(() =>
            {
                Floor();
                // The nut is placed at x = −10, behind the start, so the player never reaches it,
                // and while it exists the first hollow at x = 3 is passed without counting.
                nut = Nut(new Vector2(-10, 0.3f));
                Box("Hollow", new Vector2(3, 1), new Vector2(1, 2), true).AddComponent<HollowScript>();
                second = Box("Hollow 2", new Vector2(8, 1), new Vector2(1, 2), true).AddComponent<HollowScript>();
            });
            Player(new Vector2(0, 0.5f));
            int goals = 0;
            player.OnPlayerTakeNut += p => goals++;
            Seconds(0.5f);
            Assert.True(player.transform.position.x > 3.5f);
            Assert.Equal(0, goals);
            // Once the nut is destroyed, the second hollow at x = 8 counts as the goal exactly
            // once.
            Object.Destroy(nut.gameObject);
            Seconds(1f);
            Assert.True(player.transform.position.x > 8.5f);
            Assert.Equal(1, goals);
        }

        [Fact]
        public void InFullAutoATapTakesACoinAndTheNutIsDraggedPinned()
        {
            CoinScript coin = null;
            NutScript nut = null;
            Camera cam = null;
            Engine.Build(() =>
            {
                Floor();
                cam = MainCamera(0, 2);
                coin = Coin(new Vector2(-3, 3));
                nut = Nut(new Vector2(3, 0.3f));
            });
            // The player starts at x = 20 in manual control, away from the coin and the nut, so
            // only taps and drags can take or move them.
            Player(new Vector2(20, 0.5f), ControlsMode.Manual);
            int coins = 0;
            player.CoinTaken += (p, c) => coins++;
            PointerInput.Click(coin.gameObject, cam.WorldToScreenPoint(coin.transform.position));
            Assert.False(coin.taken);
            var body = nut.GetComponent<Rigidbody2D>();
            PointerInput.Drag(nut.gameObject, cam.WorldToScreenPoint(nut.transform.position), cam.WorldToScreenPoint(new Vector3(1, 3, 0)));
            Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType); // not dragged outside full auto

            // Control is changed and InitController is called again, so full-auto input takes
            // effect before the tap is repeated.
            player.Control = ControlsMode.FullAuto;
            player.InitController();
            PointerInput.Click(coin.gameObject, cam.WorldToScreenPoint(coin.transform.position));
            Assert.True(coin.taken);
            Assert.Equal(1, coins);

            // While pressed and moved in full auto the nut is kinematic and follows the pointer to
            // (1,3); on release it turns dynamic again and falls back to rest at y = 0.3 without
            // being taken.
            PointerInput.Press(nut.gameObject, cam.WorldToScreenPoint(nut.transform.position));
            PointerInput.Move(cam.WorldToScreenPoint(new Vector3(1, 3, 0)));
            Assert.Equal(RigidbodyType2D.Kinematic, body.bodyType);
            Frames(2);
            Approx.Equal(new Vector3(1, 3, 0), nut.transform.position, 0.01f);
            PointerInput.Release();
            Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
            Seconds(1f);
            Assert.Equal(0.3f, nut.transform.position.y, 1);
            Assert.False(nut.taken);
        }
    }
}
