using System.IO;
using Xunit;

namespace FjTests
{
    public class FjShutSysTests
    {
        [Fact]
        public void RestartsTheMachineAtOnce()
        {
            string folder = Layout.NewFolder();
            Layout.Finish(Layout.Start(folder, "en_US.UTF-8", Path.Combine(Layout.Bin("001_FjShutSys"), "FjShutSys.exe")));
            // Expects an immediate restart: /r with a zero second delay, as logged by the shutdown
            // command.
            Assert.Equal("/r /t 0", File.ReadAllText(Path.Combine(folder, "shutdown.log")).Trim());
        }
    }
}
