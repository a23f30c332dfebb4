using System;
using System.Linq;
using Peldevio.ApplicationFramework.IdeStart;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The IDE opens an action's editor from the type its [Action] attribute names ("…, ToolsIde"):
    /// ActionService takes ActionAttribute.EditorType, which finds the editor in Ide once the start
    /// registered the map of original assembly names.
    /// </summary>
    public class ActionEditorNamesTests
    {
        [Fact]
        public void PrintScreenActionNamesItsEditor()
        {
            OriginalAssemblies.Register();
            var attribute = typeof(IPrintScreenService).GetMethod(nameof(IPrintScreenService.PrintCurrentScreen))
                .GetCustomAttributes(typeof(ActionAttribute), false).Cast<ActionAttribute>().Single();

            Assert.Equal(typeof(PrintScreenViewModel), attribute.EditorType);
        }
    }
}
