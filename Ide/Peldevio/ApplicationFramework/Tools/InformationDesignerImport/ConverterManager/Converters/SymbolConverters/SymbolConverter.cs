/*
 * Converts a static symbol element into a Picture. It sets the symbol name, transparency and
 * click-through inside one BeginInit/EndInit block. It stores the base-reported size so that
 * Stretch can decide how GetSize sizes the picture.
 */
using System.Windows;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.SymbolConverters
{
    [ElementConverter("GrStaticSymbol")]
    public class SymbolConverter : SymbolBaseConverter
    {
        private readonly ILazy<ISymbolServiceIde> symbolServiceIde;

        /// <summary>
        /// A null settings service leaves the inherited InformationDesignerImportSettingsService
        /// unchanged. The parameterless constructor relies on this by passing null.
        /// </summary>
        public SymbolConverter(ILazy<IInformationDesignerImportSettingsService> informationDesignerImportSettingsService, ILazy<ISymbolServiceIde> symbolServiceIde)
        {
            this.symbolServiceIde = symbolServiceIde;

            if (informationDesignerImportSettingsService != null)
            {
                this.InformationDesignerImportSettingsService = informationDesignerImportSettingsService;
            }
        }

        public SymbolConverter(ILazy<IInformationDesignerImportSettingsService> informationDesignerImportSettingsService)
            : this(informationDesignerImportSettingsService, ServiceContainerCF.GetServiceLazy<ISymbolServiceIde>())
        {
        }

        public SymbolConverter()
            : this((ILazy<IInformationDesignerImportSettingsService>)null)
        {
        }

        protected override UIElement CreateControl()
        {
            Picture symbol = new Picture();
            SetPictureProperties(symbol);

            return symbol;
        }

        protected void SetPictureProperties(Picture picture)
        {
            picture.BeginInit();

            // Must precede the size read below, since the size logic looks up symbol info by this
            // name.
            picture.SymbolName = GetSymbolFromIdentifier(XmlSymbolPropertyNames.SymbolName);

            picture.Stretch = false;

            picture.Transparent = GetValueAsBool(XmlSymbolPropertyNames.Transparent);

            // Inherited GetSize, not the override here. The result fixes Stretch for this
            // conversion.
            m_Size = base.GetSize(picture);

            SetClickThroughProperties(picture);

            picture.EndInit();

            //Makes sure the parent is notified about the size of the symbol only if it is set.
            if (string.IsNullOrEmpty(picture.SymbolName))
            {
                return;
            }

            // Applied only after EndInit and only when a name was resolved, so a picture without a
            // symbol keeps its size.
            picture.Height = picture.OriginalHeight;
            picture.Width = picture.OriginalWidth;
        }

        /// <summary>
        /// The picture's original size is the default. Symbol info for its name replaces it when
        /// found.
        /// </summary>
        protected override Point GetSize(UIElement control)
        {
            Picture symbol = control as Picture;
            if (symbol == null)
            {
                return m_Size;
            }

            double width = symbol.OriginalWidth;
            double height = symbol.OriginalHeight;

            ISymbolInfo info = symbolServiceIde.Value.GetSymbolInfo(symbol.SymbolName);
            
            if (info != null)
            {
                width = info.Width;
                height = info.Height;
            }

            // Native size is kept only without a stretch size, outside key panel template
            // conversion and with ResizeAllImages off.
            if (!Stretch)
            {
                if (!InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress)
                {
                    if (!InformationDesignerImportSettingsService.Value.ResizeAllImages)
                    {
                        return new Point(width, height);
                    }
                }
            }

            // Reached when resizing applies, and the picture is set to stretch before the size is
            // chosen.
            symbol.Stretch = true;

            // Clips to the source panel screen. For example, with ResizeAllImages on and no
            // stretch size, 800x900 on 640x480 becomes 640x480.
            if (width > InformationDesignerImportService.SourcePanelScreenSize.Width)
            {
                width = InformationDesignerImportService.SourcePanelScreenSize.Width;
            }

            if (height > InformationDesignerImportService.SourcePanelScreenSize.Height)
            {
                height = InformationDesignerImportService.SourcePanelScreenSize.Height;
            }

            // With a stretch size, the stored m_Size is returned and the clipped values are not
            // used.
            if (!Stretch)
            {
                return new Point(width, height);
            }

            return m_Size;
        }
    }
}
