using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
    public partial class ScreenDesignerView
    {
        /// <summary>
        /// Deselects the designers of all elements that are not in <paramref name="selected"/>.
        /// </summary>
        /// <param name="selected">The selected components.</param>
        private void DeSelectAllNonSelectedElements(IList<object> selected)
        {
            foreach (var designer in ControlDesigners)
            {
                if (!selected.Contains(designer.Element))
                    designer.DeSelect();
            }
        }
    }
}
