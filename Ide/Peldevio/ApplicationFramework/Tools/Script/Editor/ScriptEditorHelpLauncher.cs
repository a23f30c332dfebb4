/*
 * Builds the path to the script help file in the Doc folder beside the application executable,
 * then opens it at its table of contents and attaches the inherited closed handler to the
 * inherited hosting help form.
 */
using System.IO;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Help;

namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class ScriptEditorHelpLauncher : HelpLauncher
    {
        private readonly string _helpFilePath;

        public ScriptEditorHelpLauncher()
        {
            _helpFilePath = Path.Combine(Application.StartupPath, $"Doc/{Resources.Texts.TextsIde.ScriptHelpFileName}");
        }

        public void LaunchScriptHelp()
        {
            // If the file is missing, the call returns without showing help or attaching a
            // handler.
            bool fileExists = File.Exists(_helpFilePath);
            if (!fileExists)
                return;

            System.Windows.Forms.Help.ShowHelp(null, _helpFilePath, HelpNavigator.TableOfContents);

            HostingHelpForm.FormClosed += OnHelpFormClosed;
        }
    }
}
