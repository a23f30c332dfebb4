using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public static class ScreenScalingAndPositioningHelper
    {
        public static Point GetScaleFactor(IInformationDesignerImportService importService, IInformationDesignerImportSettingsService importSettingsService)
        {
            var scaleFactor = new Point(importService.ScaleFactorX, importService.ScaleFactorY);

           
            // With a locked aspect ratio, both axes use the smaller factor so the content fits.
            // For example, 1.5 and 1.2 give 1.2 for both axes.
            if (importSettingsService.ResizeContentToNewTerminal && importSettingsService.LockAspectRatioWhenResizing)
            {
                var sf = GetScaleFactor(importService.ScaleFactorX, importService.ScaleFactorY);
                scaleFactor.X = sf;
                scaleFactor.Y = sf;
            }

            return scaleFactor;
        }

        /// <summary>
        /// ImportAreaOffset corresponds to the importsize/damage size from widgets.
        /// </summary>
        /// <returns></returns>
        public static Point GetOffset(IInformationDesignerImportService importService, IInformationDesignerImportSettingsService importSettingsService)
        {
            var offset = new Point(0, 0);

            // Key panel template conversion uses the stored import area offset as is and ignores
            // the resize settings.
            if (importService.IsKeyPanelTemplateConversionInProgress)
            {
                offset.X = importService.ImportAreaOffset.X;
                offset.Y = importService.ImportAreaOffset.Y;
                return offset;
            }

            // In every other case the offset stays at 0,0.
            if (importSettingsService.ResizeContentToNewTerminal && importSettingsService.LockAspectRatioWhenResizing)
            {
                var scaleFactor = GetScaleFactor(importService.ScaleFactorX, importService.ScaleFactorY);
                // We need to do the calculation in the import service coordinate space so we can directly transform the offset
                
                var sourcePanelScreenSize = importService.SourcePanelScreenSize;
                var targetTypeScreenSize = importService.TargetType.ScreenSize;
                
                // Example: source 800x600, target 1280x800, factors 1.6 and 1.333 give 1.333. The
                // width gap is 1280 - 1066.7 = 213.3, so X is 106.7 and Y is 0.
                var offsetX = targetTypeScreenSize.Width - (sourcePanelScreenSize.Width * scaleFactor);  // Width difference after scaling
                var offsetY = targetTypeScreenSize.Height - (sourcePanelScreenSize.Height * scaleFactor);  // Height difference after scaling

                offset.X = offsetX / 2; // Half, because scaling will be applied to the left and right
                offset.Y = offsetY / 2;
            }

            return offset;
        }

        /// <summary>
        /// Takes the smaller of the two factors so that neither axis overflows.
        /// </summary>
        private static double GetScaleFactor(double x, double y)
        {
            return Math.Min(x, y);
        }
    }
}
