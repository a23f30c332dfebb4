using System.ComponentModel;
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// The script editor's code generation: hooking an event of a screen object to a new handler
    /// writes the script class and the handler into an empty script, once.
    /// </summary>
    public sealed class ScriptGeneratorTests
    {
        [Fact]
        public void CreateEventHandler_EmptyScript_WritesClassAndHandlerOnce()
        {
            var generator = new CSharpScriptGenerator();
            var disposed = TypeDescriptor.GetEvents(typeof(Component))["Disposed"];
            string script = null;

            var added = generator.CreateEventHandler(disposed, "Button1_Disposed", "Screen1", ref script);
            var addedAgain = generator.CreateEventHandler(disposed, "Button1_Disposed", "Screen1", ref script);

            Assert.True(added);
            Assert.False(addedAgain);
            Assert.StartsWith("using Peldevio.ApplicationFramework.BuiltInFunctions;", script);
            Assert.Contains("public partial class Screen1", script);
            const string handler = "private void Button1_Disposed(System.Object sender, System.EventArgs e)";
            Assert.True(script.IndexOf(handler) > script.IndexOf("class Screen1"));
            Assert.Equal(script.IndexOf(handler), script.LastIndexOf(handler));
        }
    
        [Fact]
        public void CreateEventHandler_HandlersGoInsideTheClass_AndAreFoundAsCompatible()
        {
            var generator = new CSharpScriptGenerator();
            var disposed = TypeDescriptor.GetEvents(typeof(Component))["Disposed"];
            string script = null;

            generator.CreateEventHandler(disposed, "Button1_Disposed", "Screen1", ref script);
            generator.CreateEventHandler(disposed, "Button2_Disposed", "Screen1", ref script);

            // Both handlers sit before the class's closing brace, which is followed only by the
            // namespace's.
            var classEnd = script.LastIndexOf('}', script.LastIndexOf('}') - 1);
            Assert.True(script.IndexOf("Button2_Disposed") < classEnd);
            Assert.Equal(new[] { "Button1_Disposed", "Button2_Disposed" }, generator.GetCompatibleMethods(disposed, script));
        }
    }
}
