/*
 * Builds a symbol control for imported elements and fills it with one-slot symbol intervals added
 * by subclasses. CreateControl sets two fields first: the transparency flag and the base-reported
 * size in m_Size. It then lets AddSymbolsToControl add the intervals through AddSymbol. AddSymbol
 * reads both fields, so the order of these steps matters. GetSize chooses between the symbol's
 * native size, the stored m_Size and a size clipped to the source panel screen.
 */
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.SymbolConverters
{
    /// <summary>
    /// Base for converters whose control holds several symbols, each tied to an index interval.
    /// </summary>
    public class AdvancedSymbolBaseConverter : SymbolBaseConverter
    {
        private readonly ILazy<ISymbolServiceIde> symbolServiceIde;
        /// <summary>
        /// Read once per CreateControl and copied into every item AddSymbol creates.
        /// </summary>
        private bool transparent;

        public AdvancedSymbolBaseConverter(ILazy<ISymbolServiceIde> symbolServiceIde)
        {
            this.symbolServiceIde = symbolServiceIde;
        }

        public AdvancedSymbolBaseConverter()
            : this(ServiceContainerCF.GetServiceLazy<ISymbolServiceIde>())
        {
        }

        /// <summary>
        /// Create the symbol and add its properties to it
        /// </summary>
        /// <returns></returns>
        protected override UIElement CreateControl()
        {
            var symbol = new global::Peldevio.ApplicationFramework.Controls.Symbol.Symbol();

            symbol.Stretch = false;

            // Must be read before AddSymbolsToControl, because AddSymbol copies this value into
            // each item.
            transparent = GetValueAsBool(XmlSymbolPropertyNames.Transparent);

            // Calls the inherited GetSize, not the override below. A nonzero result makes Stretch
            // true for the rest of this conversion.
            m_Size = base.GetSize(symbol);

            AddSymbolsToControl(symbol);

            // Gives the control the symbol name of its first interval. With no intervals the name
            // stays unset.
            if (symbol.SymbolIntervals.Count > 0)
            {
                symbol.SymbolName = symbol.SymbolIntervals[0].Value.SymbolName;
            }

            ((ISymbol)symbol).ResetSize();

            return symbol;
        }

        /// <summary>
        /// Hook for subclasses. They call AddSymbol once per symbol. The base adds nothing.
        /// </summary>
        protected virtual void AddSymbolsToControl(IMultiSymbol multiSymbol)
        {
        }

        /// <summary>
        /// The element's Width and Height are the starting size. A symbol info for the control's
        /// SymbolName replaces them.
        /// </summary>
        protected override Point GetSize(UIElement control)
        {
            FrameworkElement fe = control as FrameworkElement;
            double height = 0;
            double width = 0;

            IMultiSymbol symbol = control as IMultiSymbol;

            if (fe != null)
            {
                height = fe.Height;
                width = fe.Width;
            }

            if (symbol != null)
            {
                ISymbolInfo info = symbolServiceIde.Value.GetSymbolInfo(symbol.SymbolName);
                if (info != null)
                {
                    width = info.Width;
                    height = info.Height;
                }
            }

            // Native size is returned only when there is no stretch size, no key panel template
            // conversion, ResizeAllImages is off and the control is a FrameworkElement.
            if (!Stretch)
            {
                if (!InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress)
                {
                    if (!InformationDesignerImportSettingsService.Value.ResizeAllImages)
                    {
                        if (fe != null)
                        {
                            return new Point(width, height);
                        }
                    }
                }
            }

            if (symbol == null)
            {
                return m_Size;
            }

            // The control is switched to stretch without aspect locking before either of the
            // remaining returns.
            symbol.Stretch = true;
            symbol.LockAspectRatio = false;

            if (Stretch)
            {
                return m_Size;
            }

            // Clips each side separately. For example, 1200x300 on a 1024x768 source screen
            // becomes 1024x300.
            if (width > InformationDesignerImportService.SourcePanelScreenSize.Width)
            {
                width = InformationDesignerImportService.SourcePanelScreenSize.Width;
            }

            if (height > InformationDesignerImportService.SourcePanelScreenSize.Height)
            {
                height = InformationDesignerImportService.SourcePanelScreenSize.Height;
            }

            if (fe != null)
            {
                return new Point(width, height);
            }

            return m_Size;
        }

        /// <summary>
        /// Adds a symbol into the symbol, and sets it start and ending.
        /// </summary>
        /// <param name="symbol"></param>
        /// <param name="symbolNameIdentifier"></param>
        /// <param name="index"></param>
        protected void AddSymbol(IMultiSymbol symbol, string symbolNameIdentifier, int index)
        {
            // An identifier that resolves to a null or empty name adds nothing.
            var symbolName = GetSymbolFromIdentifier(symbolNameIdentifier);

            if (string.IsNullOrEmpty(symbolName))
            {
                return;
            }

            MultiSymbolItem item = new MultiSymbolItem() { SymbolName = symbolName, Transparent = transparent };

            // Start and End are both index, so the interval covers exactly one value.
            SymbolInterval interval = new SymbolInterval() { Value = item, Start = index, End = index };
            symbol.AddSymbol(interval);

            // Without a stretch size, the control is resized after each added symbol.
            if (!this.Stretch)
            {
                symbol.ResetSize();
            }
        }
    }
}
