/*
 * Checks the game's core services by running the Engine frame loop: GameTimer counting down into a
 * TextMeshPro label, the coroutine helpers (Run, Await, Then, DelayedCall) that keep running
 * through a scene load, GlobalRequest with one handler per type, and GlobalEventBus subscriptions.
 * EngineTest resets the engine before each test and clears UnityEvents' static delegates, so
 * handlers and subscribers left by one test never answer in the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own core services: the level timer, coroutines on the UnityEvents host, requests and events.</summary>
    public class CoreServicesTests : EngineTest
    {
        /// <summary>
        /// Request payload; result keeps its default false unless a handler sets it, which tells an
        /// answered request from one that came back as sent.
        /// </summary>
        private struct Ping
        {
            public int value;
            public bool result;
        }

        /// <summary>
        /// Reply type for the two-type request; with no handler its value stays at the default 0.
        /// </summary>
        private struct Pong
        {
            public int value;
        }

        [Fact]
        public void GameTimerCountsDownStopsAddsTimeRestartsAndEndsAtZero()
        {
            GameTimer timer = null;
            TextMeshProUGUI label = null;
            Engine.Build(() =>
            {
                var go = new GameObject("Timer");
                label = go.AddComponent<TextMeshProUGUI>();
                timer = go.AddComponent<GameTimer>();
                timer.label = label;
            });
            int ended = 0;
            timer.OnEndTime += () => ended++;
            // Setting the base time also writes it to the label at once, before any frame runs.
            timer.SetBaseTime(10);
            Assert.Equal("10", label.text);
            timer.Stop();
            timer.Resume(); // counts from the new base time, not the 60 s the timer was made with
            // Seconds(2.5f) runs ceil(150 - 0.001) = 150 frames of 1/60 s, so 10 - 2.5 = 7.5
            // seconds are left.
            Seconds(2.5f);
            Assert.Equal(7.5f, timer.timeLeft, 3);
            Assert.Equal("8", label.text); // rounded up
            timer.Stop();
            Seconds(1f);
            Assert.Equal(7.5f, timer.timeLeft, 3);
            // AddTime works while stopped and updates the label: 7.5 + 5 = 12.5, shown rounded up
            // as 13.
            timer.AddTime(5);
            Assert.Equal("13", label.text);
            // Restart goes back to the base time of 10, not to the 12.5 left, so half a second
            // later 9.5 remain.
            timer.Restart();
            Seconds(0.5f);
            Assert.Equal(9.5f, timer.timeLeft, 3);
            // 9.6 s is more than the 9.5 left: the end fires once and timeLeft is held at 0 rather
            // than going negative.
            Seconds(9.6f);
            Assert.Equal(1, ended);
            Assert.Equal(0f, timer.timeLeft);
            Assert.Equal("0", label.text);
            // A further second after the end neither fires OnEndTime again nor moves the timer.
            Seconds(1f);
            Assert.Equal(1, ended);
        }

        /// <summary>
        /// Coroutine that writes its name to the log once its wait has passed, so the log order
        /// shows when each one finished.
        /// </summary>
        private static IEnumerator Wait(float seconds, List<string> log, string name)
        {
            yield return new WaitForSeconds(seconds);
            log.Add(name);
        }

        [Fact]
        public void YieldUtilsRunOnThePersistentHostAcrossASceneLoad()
        {
            Engine.RegisterScene("Next", () => new GameObject("NextRoot"));
            GameObject old = null;
            Engine.Build(() => old = new GameObject("OldRoot"));
            var log = new List<string>();
            var host = UnityEvents.instance;

            // Run starts the coroutine and Then queues a callback for after it ends, so "then"
            // always follows "run".
            Wait(0.5f, log, "run").Run().Then(() => log.Add("then"));
            // Await completes only once both coroutines have ended, so "all" comes right after "b"
            // at 0.4 s.
            new[] { Wait(0.2f, log, "a").Run(), Wait(0.4f, log, "b").Run() }.Await().Then(() => log.Add("all"));
            ((Action)(() => log.Add("delayed"))).DelayedCall(0.3f);
            ((Action)(() => log.Add("skipped"))).DelayedCall(0.3f, () => false);
            // The load happens while every wait is still pending; the two frames let the old scene
            // unload, so its root is destroyed.
            SceneManager.LoadScene("Next");
            Frames(2);
            Assert.False(old);
            Assert.NotNull(GameObject.Find("NextRoot"));

            Seconds(1f);
            // Order by finish time: a at 0.2 s, delayed at 0.3, b at 0.4, then all, run at 0.5,
            // then its Then; "skipped" is missing because its condition returned false.
            Assert.Equal(new[] { "a", "delayed", "b", "all", "run", "then" }, log);
            // The host is still the same object after the load.
            Assert.True(host == UnityEvents.instance);
        }

        [Fact]
        public void RequestIsAnsweredByItsOneHandlerUntilTheReturnedActionRemovesIt()
        {
            // With no handler the request comes back as sent: value 1 and result false.
            var unanswered = GlobalRequest.Request(new Ping { value = 1 });
            Assert.Equal(1, unanswered.value);
            Assert.False(unanswered.result);

            // SetHandler returns the action that removes this handler.
            var removeFirst = GlobalRequest.SetHandler<Ping>(p => new Ping { value = p.value + 1, result = true });
            var answered = GlobalRequest.Request(new Ping { value = 1 });
            Assert.Equal(2, answered.value);
            Assert.True(answered.result);

            // One handler per type: a newer one replaces it, and the older remover leaves the newer in place.
            var removeSecond = GlobalRequest.SetHandler<Ping>(() => new Ping { value = 7, result = true });
            removeFirst();
            // The parameterless Request sends a default Ping, and the second handler ignores its
            // input and answers 7.
            Assert.Equal(7, GlobalRequest.Request<Ping>().value);
            removeSecond();
            // With both removers called no handler is left, so a default Ping with result false
            // comes back.
            Assert.False(GlobalRequest.Request<Ping>().result);

            // A request for a different reply type with no handler gives a default Pong, value 0.
            Assert.Equal(0, GlobalRequest.Request<Ping, Pong>(new Ping { value = 3 }).value);
            var removePong = GlobalRequest.SetHandler<Ping, Pong>(p => new Pong { value = p.value * 2 });
            // The handler doubles the input: 3 * 2 = 6.
            Assert.Equal(6, GlobalRequest.Request<Ping, Pong>(new Ping { value = 3 }).value);
            removePong();
        }

        [Fact]
        public void EventReachesItsSubscribersInOrderUntilTheyUnsubscribe()
        {
            var log = new List<string>();
            // The event is sent with default fields, so current is null and the entry reads "first
            // True".
            var offFirst = GlobalEventBus.Subscribe<Collectable.CollectableTaked>(e => log.Add("first " + (e.current == null)));
            var offSecond = GlobalEventBus.Subscribe<Collectable.CollectableTaked>(e => log.Add("second"));
            GlobalEventBus.Send(new Collectable.CollectableTaked());
            offFirst();
            GlobalEventBus.Send<Collectable.CollectableTaked>();
            offSecond();
            GlobalEventBus.Send<Collectable.CollectableTaked>();
            // The first send reaches both subscribers in the order they subscribed, the second
            // reaches only the one still subscribed, and the third reaches no one.
            Assert.Equal(new[] { "first True", "second", "second" }, log);
        }
    }
}
