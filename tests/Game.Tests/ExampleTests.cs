/*
 * Runs Example.Program.Main on a script of commands written into the test's data folder and checks
 * the text it prints: frames, screen dumps, local notification and DevToDev lines, and the results
 * of clicks and Facebook requests.
 */
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class ExampleTests : EngineTest
    {
        /// <summary>The start run on the given input lines in the test's own folder; what it printed.</summary>
        private string Run(string input)
        {
            // The script goes into the test's own folder, so files the program writes stay within
            // DataPath, which Dispose removes.
            var script = Path.Combine(DataPath, "input.txt");
            File.WriteAllText(script, input);
            var output = new StringWriter();
            var console = System.Console.Out;
            var folder = Directory.GetCurrentDirectory();
            // The console and the current folder are process-wide, so they are swapped only for
            // this run and put back in the finally block, even when Main fails the assert.
            System.Console.SetOut(output);
            Directory.SetCurrentDirectory(DataPath);
            try
            {
                // Main is expected to return 0 on success, and the assertion fails on any other
                // exit code.
                Assert.Equal(0, Example.Program.Main(new[] { script }));
            }
            finally
            {
                System.Console.SetOut(console);
                Directory.SetCurrentDirectory(folder);
            }
            // Trim removes the final line break, which is why the expected text ends with
            // exit.Trim().
            return output.ToString().Trim();
        }

        [Fact]
        public void TheStartRunsFramesPrintsTheScreenPausesResumesAndQuits()
        {
            // The start first cancels any notification left from the last session; going to the background plans the
            // reminder, coming back cancels it, and the quit plans it again.
            const string exit = "DevToDev: CustomEvent \"Exit\" HealthCount=2\nLocalNotification: repeat #2 in 20:00:00 every 23:00:00 " +
                "\"We miss you\" \"The squirrel misses you. Come back and play!\"\n";
            // Each cancel line reports whether a notification was pending: #2 is pending only
            // after the pause planned it, so the resume cancels it without "(none pending)".
            Assert.Equal("LocalNotification: cancel #2 (none pending)\nLocalNotification: cancel #1 (none pending)\n" +
                "LocalNotification: cancel #3 (none pending)\n[" + Example.Scenes.First + "]\n  Start Menu (0, 0) canvas scale 1\n" +
                "    Start (0, 0) image: none | button\n    Social Connect (0, 0) image: none | button\n" +
                "[DontDestroyOnLoad]\n  UnityEvents (0, 0)\n  OpenIABEventManager (0, 0)\n" + exit +
                "LocalNotification: cancel #2\nLocalNotification: cancel #1 (none pending)\nLocalNotification: cancel #3 (none pending)\n" +
                exit.Trim(), Run("frames 3\nscreen\npause\nresume\nquit\nscreen\n"));
        }

        [Fact]
        public void TheLocalFacebookUserSignsInAndTakesALifeAndAnAskFromFriendsThroughTheInbox()
        {
            var output = Run("click Social Connect\nfbrequest 201 SendLife\nfbrequest 202 AskLife\nclick Start\nseconds 2\n" +
                "click Take Reward\nscreen\nclick Inbox\nclick Send Life\nclick Accept Life\nseconds 2\nscreen\n");
            // Each screen dump of Home begins with "[Home]", so screens[1] is the first dump and
            // screens[2] the second.
            var screens = output.Split("[Home]");
            // The two Facebook requests, one life sent and one life asked for, show as 2 in the
            // inbox count before either is handled.
            Assert.Contains("Inbox Count (0, 0) 2", screens[1]);
            Assert.Contains("Energy (0, 0) 3", screens[2]);
            Assert.Contains("Coins (0, 0) 1 000", screens[2]);
            // Once both requests are handled, the second dump no longer shows anything named
            // Inbox.
            Assert.DoesNotContain("Inbox", screens[2]);
            Assert.Contains("DevToDev: CustomEvent \"FBRequest_SendLife\"\nDevToDev: CustomEvent \"AcceptLife\"", output);
        }
    }
}
