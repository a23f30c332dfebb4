using System.Windows.Forms;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Headless;
using Peldevio.ApplicationFramework.Tools.Messagebox;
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
            var layout = new MessageBoxLayoutHelper { CaptionLabelBounds = new System.Drawing.Rectangle(10, 25, 55, 21), CaptionLabelBottomMargin = 12, NumberOfButtons = 2 };

            var size = layout.CalculateWindowSize("Delete the recipe?");

            // the button bar (40 high) sits at the bottom margin; the text starts below the caption
            Assert.Equal(25 + 21 + 12, layout.MessageTextBounds.Top);
            Assert.Equal(size.Height - layout.BottomMargin - 40, layout.MessageTextBounds.Bottom);
        }
    }
}
