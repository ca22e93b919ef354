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
            Assert.Equal("[" + Example.Scenes.First + "]", output.ToString().Trim());
        }
    }
}
