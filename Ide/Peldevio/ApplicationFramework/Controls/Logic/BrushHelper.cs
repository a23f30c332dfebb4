using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    /// <summary>
    /// Helper methods for <see cref="IBrushInfo" /> property adapters.
    /// </summary>
    public static class BrushHelper
    {
        #region Public Methods

        /// <summary>
        /// Gets the adapted brush for brushObject.
        /// </summary>
        /// <typeparam name="T">The property adapter type.</typeparam>
        /// <param name="brushObject">The brush object.</param>
        /// <returns>Adapted brush.</returns>
        public static BrushCF GetBrush<T>(object brushObject) where T : IAppearanceInfo
        {
            IAppearanceAdapter adapter = AppearanceAdapterService.GetAdapter(brushObject);

            if (adapter == null)
            {
                // An object without an appearance adapter gives BrushCF.Empty rather than null.
                return BrushCF.Empty;
            }

            // The default info for T is read first. Its brush comes either from itself or, when it
            // is font info, from the brush inside its font info.
            var appearance = (IAppearanceInfo)adapter.GetDefaultInfo<T>();
            IBrushInfo brushInfo = appearance as IBrushInfo;

            if (brushInfo != null)
            {
                return BrushConverterHelper.ConvertToBrushCF(brushInfo.Brush);
            }

            // not IBrushInfo, check for IFontInfo
            IFontInfo fontInfo = appearance as IFontInfo;
            if (fontInfo != null)
            {
                return BrushConverterHelper.ConvertToBrushCF(fontInfo.BrushInfo.Brush);
            }

            // Info that is neither brush info nor font info also gives BrushCF.Empty.
            return BrushCF.Empty;
        }

        /// <summary>
        /// Applies the brush using an adapter.
        /// </summary>
        /// <typeparam name="T">Type of the appearance into the line object</typeparam>
        /// <param name="brushObject">The brush object.</param>
        /// <param name="brushCF">The brush CF.</param>
        public static void ApplyBrush<T>(object brushObject, BrushCF brushCF) where T : IAppearanceInfo
        {
            IAppearanceAdapter adapter = AppearanceAdapterService.GetAdapter(brushObject);

            if (adapter == null)
            {
                return;
            }

            var appearance = (IAppearanceInfo)adapter.GetDefaultInfo<T>();
            IBrushInfo brushInfo = appearance as IBrushInfo;

            if (brushInfo != null)
            {
                // Changing the info object alone is not enough; the changed info must be applied
                // back through the adapter to take effect.
                brushInfo.Brush = BrushConverterHelper.ConvertFromBrushCF(brushCF);
                adapter.ApplyDefaultInfo<T>((T)brushInfo);
                return;
            }

            // not IBrushInfo, check for IFontInfo
            IFontInfo fontInfo = appearance as IFontInfo;
            if (fontInfo != null)
            {
                // For font info, only the text brush is replaced and the other font settings are
                // written back unchanged.
                fontInfo.BrushInfo.Brush = BrushConverterHelper.ConvertFromBrushCF(brushCF);
                adapter.ApplyDefaultInfo<T>((T)fontInfo);
            }
        }

        #endregion // Public Methods
    }
}
