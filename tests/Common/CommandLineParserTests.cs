using Peldevio.ApplicationFramework.Common.CommandLine;
using Xunit;

namespace Tests.Common
{
    public class CommandLineParserTests
    {
        [Fact]
        public void SwitchIsFoundWithEitherPrefixAndItsArgumentIsRead()
        {
            var args = new[] { "-DataSourceSimulatorMode", "/d=project.cfg" };

            Assert.True(CommandLineParser.CheckSwitch("/DataSourceSimulatorMode", args));
            Assert.False(CommandLineParser.CheckSwitch("Headless", args));
            Assert.Equal("project.cfg", CommandLineParser.GetSwitchArgumentParameter("-d", args));
            Assert.Equal(string.Empty, CommandLineParser.GetSwitchArgumentParameter("/DataSourceSimulatorMode", args));
        }
    }
}
