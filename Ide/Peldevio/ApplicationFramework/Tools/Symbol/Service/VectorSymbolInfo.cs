using System;
using System.Windows;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Symbol.Service;
using System.Windows.Media.Imaging;
using System.IO;
using Peldevio.ApplicationFramework.Common.Graphics;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    [Core.Component.Api.ComponentModel.NotRenamable]
    public class VectorSymbolInfo : SymbolInfoCF, ISymbolInfo, ISymbolInfoCF
    {
        private readonly string xaml;
        
        /// <summary>
        /// Konstruktør for VectorSymbolInfo som kun kan brukes til Unit-testene
        /// </summary>
        /// <param name="usedInTest"></param>
        public VectorSymbolInfo(bool usedInTest)
        {
            // Only a true argument gets past this check, which keeps the test-only constructor out
            // of runtime use.
            if (!usedInTest)
                throw new ApplicationException("Not intended for Runtime use!");
            FileName = @"VectorTestSymbol/PeldevioVectorButtonTestSymbol.xaml";
            SymbolName = "PeldevioButtonTestSymbol";
        }

        /// <summary>
        /// Konstruktør for VectorSymbol. Oppretter symbol fra en xaml-string.
        /// </summary>
        /// <param name="symbolName">Navnet som symbolet er registert under. ID brukt i VSS.</param>
        /// <param name="fileName">Filnavn + evt. undermappe for symbolet. (Straks åpent for diskusjon.)</param>
        /// <param name="xaml">Xaml string fra XamlBackupFactory/SymbolService/Database.</param>
        public VectorSymbolInfo(string symbolName, string fileName, string xaml) : base(symbolName, fileName, -1, -1, true)
        {
            // Width and height are passed to the base as -1, which means "not yet measured"; the
            // Width and Height getters fill them in from the parsed markup on first read.
            this.xaml = xaml;
        }


        /// <summary>
        /// Bredden på vektorsymbolet. Ved første gangs kalling settes bredden slik at vectorsymbolets bredde passer med symbolet.
        /// Bredden kan endres direkte med denne metoden/propertien. Standardbredden til et vectorsymbol er den dynamiske bredden.
        /// </summary>
        protected override int Width
        {
            get
            {
                // On first read this parses the markup once, and the getter of VectorSymbol then
                // sets both Width and Height from it.
                if (base.Width == -1) setWidth(VectorSymbol);
                return base.Width;
            }

            set
            {
                base.Width = value;
            }

        }


        /// <summary>
        /// Høyden på vektorsymbolet. Ved første gangs kalling settes høyden slik at vectorsymbolets høyde passer med symbolet.
        /// Høyden kan endres direkte med denne metoden. Standardhøyden til et vectorsymbol er den dynamiske høyden.
        /// </summary>
        protected override int Height
        {
            get
            {
                // This calls setWidth, not a height-only setter, because one call stores both
                // dimensions.
                if (base.Height == -1) setWidth(VectorSymbol);
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        private void setWidth(FrameworkElement frameworkElement)
        {
            // Markup with no explicit Width gives NaN, which is stored as 0 so the size never
            // stays at -1 and the markup is not parsed again on every read.
            if (base.Width == -1 && double.IsNaN(frameworkElement.Width))
            {
                Width = 0;
            }
            else if (base.Width == -1)
            {
                // The cast truncates, so a width of 120.7 is stored as 120.
                Width = (int) frameworkElement.Width;
            }
            if (base.Height == -1 && double.IsNaN(frameworkElement.Height))
            {
                Height = 0;
            }
            else if (base.Height == -1)
            {
                Height = (int) frameworkElement.Height;
            }
        }

        /// <summary>
        /// Oppretter vektorsymbolet. Laster xaml-stringen til symbolet vha Windows.Xaml.XamlReader. Returnerer et FrameworkElement som vil være likt ved flere kall.
        /// </summary>
        protected virtual FrameworkElement VectorSymbol
        {
            get
            {
                // Every read parses the markup again and returns a new element, and it also fills in
                // Width and Height from that element's size if not yet set. If the root is not a
                // FrameworkElement, this returns null and the stored size is left as it was.
                var symbol = XamlReader.Parse(xaml) as FrameworkElement;
                if (symbol != null)
                    setWidth(symbol);
                return symbol;
            }
        }

        
        /// <summary>
        /// A vector symbol has no bitmap form, so the bitmap members return null and only
        /// VectorSymbol returns content.
        /// </summary>
        BitmapSource ISymbolInfo.Symbol
        {
            get { return null; }
        }
        
        BitmapSource ISymbolInfo.TransparentSymbol
        {
            get { return null; }
        }

        Stream ISymbolInfo.SymbolStream
        {
            get { return null; }
        }

        FrameworkElement ISymbolInfo.VectorSymbol
        {
            get { return VectorSymbol; }
        }

        bool ISymbolInfo.IsVectorSymbol
        {
            get { return true; }
        }
    }
}
