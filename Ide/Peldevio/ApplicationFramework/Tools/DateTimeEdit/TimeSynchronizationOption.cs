/*
 * IDE option holding whether time synchronization is on by default for new projects. It starts
 * enabled, and ToString supplies the localized label.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.DateTimeEdit
{
    public class TimeSynchronizationOption
    {
        private bool enableTimeSync;

        public TimeSynchronizationOption()
        {
            EnableTimeSync = true;
        }

        /// <summary>
        /// The Description text is read through System.ComponentModel, for example by property
        /// grids.
        /// </summary>
        [Description("Enable time synchronization by default when a project is created.")]
        public bool EnableTimeSync
        {
            get
            {
                return enableTimeSync;
            }

            set
            {
                enableTimeSync = value;
            }
        }

        public override string ToString()
        {
            return TextsIde.TimeSynchronizationOption;
        }
    }
}
