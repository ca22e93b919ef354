// The start: a console program that plays the engine's part for the game's scripts. It registers the scenes and assets,
// starts the first scene, runs the frame loop and reads input lines (from stdin, or a file given as argument):
//   frames N | seconds S | click NAME | tap X Y | hold X Y S | swipe X1 Y1 X2 Y2 | pinch X Y FROM TO | key KEYCODE S |
//   pause | resume | fbrequest FRIEND_ID SendLife|AskLife | screen | quit
using System;
using System.Globalization;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Example
{
    public static class Program
    {
        private const float Frame = 1f / 60f;

        /// <summary>The Facebook account on the device: the player signs in as this user whenever the game asks.</summary>
        public const string FacebookUserId = "1001";
        public const string FacebookUserName = "Local Player";

        public static int Main(string[] args)
        {
            var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            Application.SetPersistentDataPath(Path.Combine(Directory.GetCurrentDirectory(), "save"));
            LocalServer.Start();
            FB.Host.UserId = FacebookUserId;
            FB.Host.UserName = FacebookUserName;
            Scenes.Register();
            Scenes.Start();
            Frames(1);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0 || words[0].StartsWith("#"))
                    continue;
                try
                {
                    if (!Run(words))
                        break;
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Console.WriteLine("? " + line + " (" + e.Message + ")");
                }
            }
            // Quit, or the end of the input: the game gets OnApplicationQuit, then its objects go as the engine ends.
            Engine.Quit();
            Engine.Reset();
            return 0;
        }

        private static bool Run(string[] w)
        {
            switch (w[0])
            {
                case "frames":
                    Frames(int.Parse(w[1]));
                    break;
                case "seconds":
                    Seconds(F(w[1]));
                    break;
                case "click":
                    var name = string.Join(" ", w, 1, w.Length - 1);
                    var target = PointerInput.FindByName(name);
                    if (target != null)
                        PointerInput.Click(target);
                    else
                        GUILayout.Click(name);
                    Frames(1);
                    if (target == null && GUILayout.Missed > 0)
                        Console.WriteLine("no active object or button named " + name);
                    break;
                case "tap":
                    Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[1]), F(w[2])), 0f);
                    break;
                case "hold":
                    Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[1]), F(w[2])), F(w[3]));
                    break;
                case "swipe":
                    Touch(new Vector2(F(w[1]), F(w[2])), new Vector2(F(w[3]), F(w[4])), 0.15f);
                    break;
                case "pinch":
                    Pinch(new Vector2(F(w[1]), F(w[2])), F(w[3]), F(w[4]));
                    break;
                case "pause":
                case "resume":
                    // The app goes to the background or comes back, as on a device.
                    Engine.Pause(w[0] == "pause");
                    break;
                case "fbrequest":
                    // A friend of the local user sends the player the game's app request: SendLife gives a life, AskLife asks for one.
                    FB.Host.AddUser(w[1], "Friend " + w[1]);
                    FB.Host.AddRequest(w[1], FacebookUserId, w[2]);
                    break;
                case "key":
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                    Input.SetKey(key, true);
                    Seconds(w.Length > 2 ? F(w[2]) : Frame);
                    Input.SetKey(key, false);
                    Frames(1);
                    break;
                case "screen":
                    Engine.DumpScreen(Console.Out);
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("? " + string.Join(" ", w));
                    break;
            }
            return true;
        }

        /// <summary>A finger down at one point, moving to another over the given time, then up (the mouse follows it, as on a device).</summary>
        private static void Touch(Vector2 from, Vector2 to, float seconds)
        {
            int steps = Math.Max(1, (int)Math.Ceiling(seconds / Frame));
            var last = from;
            SetTouch(from, Vector2.zero, TouchPhase.Began, true);
            Frames(1);
            for (int i = 1; i <= steps; i++)
            {
                var p = Vector2.Lerp(from, to, (float)i / steps);
                SetTouch(p, p - last, p == last ? TouchPhase.Stationary : TouchPhase.Moved, true);
                last = p;
                Frames(1);
            }
            SetTouch(to, Vector2.zero, TouchPhase.Ended, false);
            Frames(1);
            Input.SetTouches();
            Frames(1);
        }

        /// <summary>Two fingers either side of a point, put down one distance apart, moved to the other in one frame, then up.</summary>
        public static void Pinch(Vector2 centre, float from, float to)
        {
            var before = new Vector2(from / 2, 0);
            var after = new Vector2(to / 2, 0);
            SetTouches(centre, before, Vector2.zero, TouchPhase.Began);
            Frames(1);
            SetTouches(centre, after, after - before, TouchPhase.Moved);
            Frames(1);
            SetTouches(centre, after, Vector2.zero, TouchPhase.Ended);
            Frames(1);
            Input.SetTouches();
            Frames(1);
        }

        private static void SetTouches(Vector2 centre, Vector2 half, Vector2 delta, TouchPhase phase)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = centre - half, deltaPosition = -delta, phase = phase },
                new Touch { fingerId = 1, position = centre + half, deltaPosition = delta, phase = phase });
        }

        private static void SetTouch(Vector2 position, Vector2 delta, TouchPhase phase, bool down)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase });
            Input.SetMousePosition(position);
            Input.SetMouseButton(0, down);
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Engine.Step(Frame);
        }

        private static void Seconds(float seconds)
        {
            Frames(Math.Max(1, (int)Math.Ceiling(seconds / Frame - 0.001f)));
        }

        private static float F(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
