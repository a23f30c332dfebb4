using Peldevio.ApplicationFramework.Tools.Debugger;
using Xunit;

namespace Tests.IdeControls
{
    public class DebuggerOptionsTests
    {
        [Fact]
        public void ArgumentsWithoutTheFileNamePlaceholderGetItAppendedAndArgumentsWithItAreKept()
        {
            var options = new DebuggerOptions();

            options.Arguments = "/edit";
            Assert.Equal("/edit %1", options.Arguments);

            options.Arguments = "/open \"%1\" /wait";
            Assert.Equal("/open \"%1\" /wait", options.Arguments);
        }
    }
}
