using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using TransferGUI.Utilities;
using Xunit;

namespace Tests.Transfer
{
    public class PasswordVerificationTests
    {
        // The panel answers the transfer lock with the MD5 of the project's transfer password (the
        // project writes it so into Target.txt); the transfer window's password dialog checks what is
        // typed against it. The typed password is put in the dialog's field: its setter only asks
        // WPF's CommandManager to requery the buttons, which Mono lacks.
        [Fact]
        public void AWrongTransferPasswordIsReportedAndNothingIsSent()
        {
            var gui = typeof(Md5Helper).Assembly;
            var stateType = gui.GetType("TransferPanelState", true);
            var devices = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(stateType));
            var sent = false;
            var confirmType = typeof(Action<>).MakeGenericType(typeof(System.Collections.Generic.ICollection<>).MakeGenericType(stateType));
            var onConfirm = Delegate.CreateDelegate(confirmType, new Flag(() => sent = true), typeof(Flag).GetMethod(nameof(Flag.Set)).MakeGenericMethod(stateType));
            var dialogType = gui.GetType("TransferGUI.ViewModels.Dialogs.PasswordVerificationDialog", true);
            var dialog = Activator.CreateInstance(dialogType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { false, Peldevio.ApplicationFramework.Common.Utilities.Md5Helper.CalculateMd5Hash("secret"), devices, onConfirm }, null);

            var password = dialogType.GetField("m_Password", BindingFlags.Instance | BindingFlags.NonPublic);
            password.SetValue(dialog, "wrong");
            var download = (ICommand)dialogType.GetProperty("Download").GetValue(dialog);
            Assert.True(download.CanExecute(null));
            download.Execute(null);

            Assert.True((bool)dialogType.GetProperty("HasVerificationError").GetValue(dialog));
            Assert.True((bool)dialogType.GetProperty("IsInfoTextVisible").GetValue(dialog));
            var failure = (string)gui.GetType("TransferGUI.Resources.TransferTexts", true)
                .GetProperty("PasswordVerificationFailureMessage", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.False(string.IsNullOrEmpty(failure));
            Assert.Equal(failure, dialogType.GetProperty("InformationText").GetValue(dialog));
            Assert.False(sent);

            password.SetValue(dialog, "secret");
            download.Execute(null);
            Assert.False((bool)dialogType.GetProperty("HasVerificationError").GetValue(dialog));
            Assert.True(sent);
        }

        private sealed class Flag
        {
            private readonly Action set;
            public Flag(Action set) { this.set = set; }
            public void Set<T>(System.Collections.Generic.ICollection<T> _) { set(); }
        }
    }
}
