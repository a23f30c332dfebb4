using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Engine.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Drawing;
using Peldevio.ApplicationFramework.Tools.Headless;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Peldevio.ApplicationFramework.Tools.Native;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.Tools
{
    [Collection(ServiceContainerCollection.Name)]
    public class MessageBoxServiceTests
    {
        [Fact]
        public void UnattendedTheMessageBoxAnswersWithTheCallersDefaultOrElseOk()
        {
            IMessageBoxServiceCF messageBox = new LoggingMessageBoxServiceCF();
            var closed = 0;

            Assert.Equal(PeldevioDialogResult.OK, messageBox.Show("Saved"));
            Assert.Equal(PeldevioDialogResult.Yes, messageBox.Show("Delete?", "Recipe", PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes));
            Assert.Equal(PeldevioDialogResult.None, messageBox.Show("Delete?", "Recipe", PeldevioMessageBoxButtons.YesNo));
            messageBox.Show("Copied", "USB", true, () => closed++);
            Assert.Equal(1, closed);
        }

        private sealed class KeyedMessageBox : MessageBoxCF
        {
            public KeyedMessageBox(MessageBoxButtons buttons) : base("Delete?", "Recipe", buttons)
            {
            }

            public DialogResult Press(Keys key)
            {
                OnKeyDown(new KeyEventArgs(key));
                return DialogResult;
            }
        }

        [Fact]
        public void AShortcutLetterAnswersOnlyWithAButtonTheBoxShows()
        {
            ServiceContainerCF.Instance.Clear();
            using (var yesNo = new KeyedMessageBox(MessageBoxButtons.YesNo))
            {
                Assert.Equal(DialogResult.None, yesNo.Press(Keys.A));
                Assert.Equal(DialogResult.None, yesNo.Press(Keys.O));
                Assert.Equal(DialogResult.No, yesNo.Press(Keys.N));
            }
            using (var retryCancel = new KeyedMessageBox(MessageBoxButtons.RetryCancel))
            {
                Assert.Equal(DialogResult.Retry, retryCancel.Press(Keys.R));
            }
        }

        [Fact]
        public void TheMessageTextEndsAboveTheButtonBar()
        {
            ServiceContainerCF.Instance.Clear();
            // no project configuration: the message box's fonts are the defaults
            ServiceContainerCF.Instance.AddService(typeof(IGlobalReferenceService), new ServiceDouble<IGlobalReferenceService>().Service);
            var layout = new MessageBoxLayoutHelper { CaptionLabelBounds = new Rectangle(10, 25, 55, 21), CaptionLabelBottomMargin = 12, NumberOfButtons = 2 };

            var size = layout.CalculateWindowSize("Delete the recipe?");

            // the button bar (40 high) sits at the bottom margin; the text starts below the caption
            Assert.Equal(25 + 21 + 12, layout.MessageTextBounds.Top);
            Assert.Equal(size.Height - layout.BottomMargin - 40, layout.MessageTextBounds.Bottom);
        }

        private sealed class ScreenMessageBoxService : MessageBoxServiceCF
        {
            public void ShowNonModal(string text, Action closedAction)
            {
                InternalShow(text, "USB", false, false, closedAction);
            }
        }

        [Fact]
        public void ANonModalBoxReportsClosedWhenItCloses()
        {
            ServiceContainerCF.Instance.Clear();
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(PlatformFactoryToolCF)),
                Start.RuntimeTool(typeof(NativeToolCF)),
                Start.RuntimeTool(typeof(DrawingToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            Form box = null;
            ServiceContainerCF.Instance.AddService(typeof(IScreenManager), new ServiceDouble<IScreenManager>()
                .On("RegisterDialog", args => { box = (Form)args[0]; return null; }).Service);
            var service = new ScreenMessageBoxService();
            var closed = 0;
            var closedActions = 0;
            ((IMessageBoxServiceCF)service).Closed += (sender, e) => closed++;
            try
            {
                service.ShowNonModal("Copied", () => closedActions++);
                Assert.True(box.Visible);
                Assert.Equal(0, closed);

                box.Close();
                Assert.Equal(1, closed);
                Assert.Equal(1, closedActions);
            }
            finally
            {
                box?.Dispose();
                toolManager.Stop();
            }
        }
    }
}
