using System;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    ///     This attribute defines the filter string and can be added to a class multiple times for 1 class
    ///     This is needed when a type can be represented by multiple Information Designer widgets e.g. SYMBOL_TEXT = Text Widget
    ///
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal class ElementConverterAttribute : Attribute
    {
        /// <summary>
        /// Holds the filter from the constructor; several instances can sit on one class when it
        /// converts more than one widget style.
        /// </summary>
        private string _filterString;

        public ElementConverterAttribute(string filter)
        {
            _filterString = filter;
        }
        /// <summary>
        ///     This is the Filter string for parsing e.g. STYLE=("SYMBOL_LINE")
        /// </summary>
        public string FilterString
        {
            get { return _filterString;}
            set
            {
                // Assigning the same value is skipped, so setting it again changes nothing.
                if(_filterString == value)
                    return;
                _filterString = value;
            } 
        }  
    }
}
