/*
 * Holds one user setting, whether the version information box appears at startup, which defaults
 * to on. VersionInfoTool registers this option with the IDE options, and VersionInfoViewModel
 * reads and writes it.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MessageInfo
{
    public class MessageInfoOptions
    {
        private bool showVersionInfoOnStartup;

        public MessageInfoOptions()
        {
            this.showVersionInfoOnStartup = true;
        }

        [Description("Select if version update information when starting the program should be shown.")]
        public bool ShowVersionInfoOnStartup
        {
            get => showVersionInfoOnStartup;

            set
            {
                if (showVersionInfoOnStartup == value)
                    return;
                showVersionInfoOnStartup = value;
            }
        }

        /// <summary>
        /// Returns the localized MessageInfoOptions text rather than the type name, so anything
        /// that shows this object as a string gets that caption.
        /// </summary>
        public override string ToString()
        {
            return TextsIde.MessageInfoOptions;
        }
    }
}
