using System.IO;
using Xunit;

namespace Game.Tests
{
    public class ExampleTests : EngineTest
    {
        [Fact]
        public void TheStartRunsFramesPrintsTheScreenAndQuits()
        {
            var script = Path.Combine(DataPath, "input.txt");
            File.WriteAllText(script, "frames 3\nscreen\nquit\nscreen\n");
            var output = new StringWriter();
            var console = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                Assert.Equal(0, Example.Program.Main(new[] { script }));
            }
            finally
            {
                System.Console.SetOut(console);
            }
            // The start first cancels any notification left from the last session.
            Assert.Equal("LocalNotification: cancel #2 (none pending)\nLocalNotification: cancel #1 (none pending)\n" +
                "LocalNotification: cancel #3 (none pending)\n[" + Example.Scenes.First + "]\n  Start Menu (0, 0) canvas scale 1\n" +
                "    Start (0, 0) image: none | button\n    Social Connect (0, 0) image: none | button\n" +
                "[DontDestroyOnLoad]\n  UnityEvents (0, 0)\n  OpenIABEventManager (0, 0)", output.ToString().Trim());
        }
    }
}
