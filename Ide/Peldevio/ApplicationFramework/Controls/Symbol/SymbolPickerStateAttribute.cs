/*
 * Attribute holding four flags that state which symbol picker options a control supports; all
 * default to false.
 */
using System;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    public class SymbolPickerStateAttribute : Attribute
    {
        public bool IsSupportingComponentLibrary { get; set; }
        public bool IsSupportingBrowseFile { get; set; }
        public bool IsSupportingClearSymbol { get; set; }
        public bool IsSupportingProjectPictures { get; set; }
    }
}
