/*
 * Ties a print document to an XlsFile and keeps an AllVisibleSheets flag in a private field.
 */
using System;
using System.Drawing.Printing;
using FlexCelStub.Core;
using FlexCelStub.XlsAdapter;
namespace FlexCelStub.Render
{
    public sealed class FlexCelPrintDocument
    {
        /// <summary>
        /// False until the AllVisibleSheets setter assigns it; the getter returns it unchanged.
        /// </summary>
        private bool _allVisibleSheets;

        public FlexCelPrintDocument(XlsFile file) 
        {
            throw new NotImplementedException();
        }

        public bool AllVisibleSheets
        {
            get
            {
                return _allVisibleSheets;
            }

            set
            {
                _allVisibleSheets = value;
            }
        }

        public void Print()
        {
            throw new NotImplementedException();
        }
    }
}
