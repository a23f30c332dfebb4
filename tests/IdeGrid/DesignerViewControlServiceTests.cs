using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Xunit;

namespace Tests.IdeGrid
{
    /// <summary>
    /// The buttons over a designer view's grid are set by the action registered for the designed
    /// type: a High action (the template protection's) is not displaced by a later Normal one, a
    /// later action of the same priority replaces it, and a bar without identifier is left alone.
    /// </summary>
    public sealed class DesignerViewControlServiceTests
    {
        private sealed class ButtonBar : IDesignerViewControl
        {
            public ButtonBar(string identifier) { Identifier = identifier; }
            public string Identifier { get; }
            public Control Parent => null;
            public bool ShowImportExportButtons { get; set; }
            public bool ShowSettingsButton { get; set; }
            public bool ShowExtraButton { get; set; }
            public bool ShowAddButton { get; set; } = true;
            public bool ShowDeleteButton { get; set; }
        }

        [Fact]
        public void TheHighestLatestActionForTheTypeSetsTheButtons()
        {
            IDesignerViewControlService service = new DesignerViewControlService();
            const string type = "Peldevio.ApplicationFramework.Tools.DataLogger.DataLogger";
            service.ReplaceSetButtonStatesAction(type, bar => bar.ShowSettingsButton = true, ButtonStateActionPriority.High);
            service.ReplaceSetButtonStatesAction(type, bar => bar.ShowImportExportButtons = true, ButtonStateActionPriority.Normal);
            var bar1 = new ButtonBar(type);
            service.SetButtonStates(bar1);
            Assert.True(bar1.ShowSettingsButton);
            Assert.False(bar1.ShowImportExportButtons);

            service.ReplaceSetButtonStatesAction(type, bar => bar.ShowAddButton = false, ButtonStateActionPriority.High);
            var bar2 = new ButtonBar(type);
            service.SetButtonStates(bar2);
            Assert.False(bar2.ShowAddButton);
            Assert.False(bar2.ShowSettingsButton);

            var unnamed = new ButtonBar(string.Empty);
            service.SetButtonStates(unnamed);
            Assert.True(unnamed.ShowAddButton);
        }
    }
}
