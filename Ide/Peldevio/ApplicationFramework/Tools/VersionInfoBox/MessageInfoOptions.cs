/*
 * Holds whether the version info box should appear at startup, defaulting to true. VersionInfoTool
 * adds it to the IDE options, and VersionInfoViewModel reads and writes it.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.VersionInfoBox
{
    public class MessageInfoOptions
    {
        public MessageInfoOptions()
        {
            this.showVersionInfoOnStartup = true;
        }

        /// <summary>
        /// Gets or sets the value indicating, whether the info box should be displayed
        /// or not.
        /// </summary>
        [Description("Select if version update information when starting the program should be shown.")]
        public bool ShowVersionInfoOnStartup
        {
            get
            {
                return showVersionInfoOnStartup;
            }
            set
            {
                if (value != showVersionInfoOnStartup)
                {
                    showVersionInfoOnStartup = value;
                }
            }
        }

        /// <summary>
        /// Returns the TextsIde.MessageInfoOptions resource string rather than the type name, so
        /// anything that shows the object as text shows that string.
        /// </summary>
        public override string ToString()
        {
            return TextsIde.MessageInfoOptions;
        }

        private bool showVersionInfoOnStartup;
    }
}
