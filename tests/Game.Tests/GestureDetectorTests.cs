/*
 * Drives GestureDetector with touches and mouse input set on Input, one engine frame per call, and
 * compares the gestures it reports with the expected ones. Each test keeps the last detector it
 * built so that Dispose can detach it and clear the static EmulateTouches flag.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Gesture = GestureDetector.GestureType;

namespace Game.Tests
{
    public class GestureDetectorTests : EngineTest
    {
        /// <summary>
        /// Every gesture the detector raises is appended here, and Expect compares and clears the
        /// list.
        /// </summary>
        private readonly List<Gesture> seen = new List<Gesture>();
        private GestureDetector detector;

        private GestureDetector Detector(Rect? area)
        {
            detector = new GestureDetector(area, 0.25f);
            detector.GestureDetected += seen.Add;
            return detector;
        }

        /// <summary>
        /// Sets all fingers for one frame and runs that frame, so each call is one step of the
        /// gesture.
        /// </summary>
        private static void Fingers(params (int id, TouchPhase phase, float x, float y)[] touches)
        {
            var list = new List<Touch>();
            foreach (var t in touches)
                list.Add(new Touch { fingerId = t.id, phase = t.phase, position = new Vector2(t.x, t.y) });
            Input.SetTouches(list.ToArray());
            Engine.Step(1f / 60f);
        }

        /// <summary>The gestures reported since the last call.</summary>
        private void Expect(params Gesture[] gestures)
        {
            Assert.Equal(gestures, seen.ToArray());
            seen.Clear();
        }

        /// <summary>
        /// Detaches the detector and turns mouse emulation off, because the flag is static and
        /// would otherwise carry into the next test.
        /// </summary>
        public override void Dispose()
        {
            detector.Dispose();
            GestureDetector.EmulateTouches = false;
            base.Dispose();
        }

        [Fact]
        public void IgnoresPressesBegunOutsideItsAreaCountsEachFurtherSwipeAndASecondFingerAsASecondaryHold()
        {
            // The area covers x from 640 to 1280 at full height.
            Detector(new Rect(640, 0, 640, 720));
            // The press begins at x 100, outside the area, so the move into the area and the
            // release report nothing.
            Fingers((0, TouchPhase.Began, 100, 300));
            Fingers((0, TouchPhase.Moved, 700, 300));
            Fingers((0, TouchPhase.Ended, 700, 300));
            Expect();

            // a swipe is a move of a tenth of the screen height (72 pixels); each further one counts again
            Fingers((0, TouchPhase.Began, 900, 300));
            // The press inside the area is reported as Tap; the 60-pixel move is under the
            // 72-pixel swipe distance, so no swipe yet.
            Fingers((0, TouchPhase.Moved, 900, 360));
            Expect(Gesture.Tap);
            // Up comes from the 100-pixel rise, then Right, Down and Left from the next three
            // moves, each about 100 pixels; after 30 still frames the release reports HoldUp.
            Fingers((0, TouchPhase.Moved, 900, 400));
            Fingers((0, TouchPhase.Moved, 1000, 400));
            Fingers((0, TouchPhase.Moved, 1000, 300));
            Fingers((0, TouchPhase.Moved, 900, 290));
            for (int i = 0; i < 30; i++)
                Fingers((0, TouchPhase.Stationary, 900, 290));
            Fingers((0, TouchPhase.Ended, 900, 290));
            Expect(Gesture.Up, Gesture.Right, Gesture.Down, Gesture.Left, Gesture.HoldUp);

            // a second finger is a secondary hold, and the release counts when the last finger is up
            Fingers((0, TouchPhase.Began, 900, 300));
            // The second finger's press gives SecondaryHoldDown, and its release gives nothing
            // while the first finger is still down.
            Fingers((0, TouchPhase.Stationary, 900, 300), (1, TouchPhase.Began, 1100, 300));
            Fingers((0, TouchPhase.Stationary, 900, 300), (1, TouchPhase.Ended, 1100, 300));
            Expect(Gesture.Tap, Gesture.SecondaryHoldDown);
            // HoldUp comes only when the last finger lifts.
            Fingers((0, TouchPhase.Ended, 900, 300));
            Expect(Gesture.HoldUp);
        }

        [Fact]
        public void ADragOnAnObjectIsNoGestureAndTheMouseCountsOnlyWhenEmulated()
        {
            // With no area the whole screen counts.
            Detector(null);
            // The flag is set before the press begins, so that whole press is skipped, and the
            // flag is cleared afterwards.
            GestureDetector.disableUpdateOnce = true;
            Fingers((0, TouchPhase.Began, 100, 300));
            Fingers((0, TouchPhase.Moved, 300, 300));
            Fingers((0, TouchPhase.Ended, 300, 300));
            Expect();
            Assert.False(GestureDetector.disableUpdateOnce);

            // pressed before the drag began: the dragged press stays a plain hold until its release
            Fingers((0, TouchPhase.Began, 100, 300));
            // Here the flag is set after the press began, so the Tap is already reported, the drag
            // makes no swipe, and the release still gives HoldUp.
            GestureDetector.disableUpdateOnce = true;
            Fingers((0, TouchPhase.Moved, 300, 300));
            for (int i = 0; i < 30; i++)
                Fingers((0, TouchPhase.Stationary, 300, 300));
            Fingers((0, TouchPhase.Ended, 300, 300));
            Expect(Gesture.Tap, Gesture.HoldUp);

            // Without emulation a mouse click is no gesture.
            Input.SetMouseButton(0, true);
            Engine.Step(1f / 60f);
            Input.SetMouseButton(0, false);
            Engine.Step(1f / 60f);
            Expect();

            // With emulation the mouse acts as a finger: the press is a Tap, the 100-pixel move
            // left is a Left swipe, and the release is HoldUp.
            GestureDetector.EmulateTouches = true;
            Input.SetMousePosition(new Vector3(500, 300));
            Input.SetMouseButton(0, true);
            Engine.Step(1f / 60f);
            Input.SetMousePosition(new Vector3(400, 300));
            Engine.Step(1f / 60f);
            Input.SetMouseButton(0, false);
            Engine.Step(1f / 60f);
            Expect(Gesture.Tap, Gesture.Left, Gesture.HoldUp);

            // Once disposed the detector no longer receives input, so a new press reports nothing.
            detector.Dispose();
            Fingers((0, TouchPhase.Began, 100, 300));
            Expect();
        }
    }
}
