using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Headless;
using Peldevio.ApplicationFramework.Tools.Messagebox;
using Tests.CoreParts;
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
    }
}
