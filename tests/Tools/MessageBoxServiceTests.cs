using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Headless;
using Xunit;

namespace Tests.Tools
{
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
    }
}
