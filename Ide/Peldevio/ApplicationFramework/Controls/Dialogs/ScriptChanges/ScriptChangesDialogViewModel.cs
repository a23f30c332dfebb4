using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.ScriptChanges
{
    /// <summary>
    /// What the question before changing the project's scripts shows.
    /// </summary>
    public class ScriptChangesDialogViewModel
    {
        public string DialogTitle { get; set; }

        public string InformationDescription { get; set; }

        public string Question { get; set; }

        public IEnumerable<ScriptConversionInfo> ScriptChangeInfos { get; set; }
    }
}
