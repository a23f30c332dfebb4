using System;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services
{
    /// <summary>
    /// Tells whether structured tags are now shown.
    /// </summary>
    public class StructuredTagsVisualizationEnabledEventArgs : EventArgs
    {
        public StructuredTagsVisualizationEnabledEventArgs(bool structuredTagsVisualizationEnabled)
        {
            StructuredTagsVisualizationEnabled = structuredTagsVisualizationEnabled;
        }

        public bool StructuredTagsVisualizationEnabled { get; private set; }
    }
}
