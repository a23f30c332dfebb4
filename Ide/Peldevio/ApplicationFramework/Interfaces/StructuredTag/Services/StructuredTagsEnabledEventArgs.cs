using System;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services
{
    /// <summary>
    /// Tells whether structured tags are now enabled.
    /// </summary>
    public class StructuredTagsEnabledEventArgs : EventArgs
    {
        public StructuredTagsEnabledEventArgs(bool structuredTagsEnabled)
        {
            StructuredTagsEnabled = structuredTagsEnabled;
        }

        public bool StructuredTagsEnabled { get; private set; }
    }
}
