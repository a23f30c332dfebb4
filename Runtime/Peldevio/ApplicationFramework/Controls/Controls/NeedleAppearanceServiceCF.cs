/*
 * Maps needle type strings to renderers. Registering a renderer adds it once per type it supports.
 * Drawing looks up the renderer by type and falls back to the one registered under the
 * empty-string key.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class NeedleAppearanceServiceCF : INeedleAppearanceServiceCF
    {
        private readonly IDictionary<string, INeedleRendererCF> mRenderersByType;

        public NeedleAppearanceServiceCF()
        {
            mRenderersByType = new Dictionary<string, INeedleRendererCF>();
        }

        private INeedleRendererCF GetRenderer(string needleType)
        {
            // A null type is treated like an unknown type and resolves to the fallback entry.
            if(needleType == null)
            {
                needleType = string.Empty;
            }

            INeedleRendererCF renderer;

            if(!mRenderersByType.TryGetValue(needleType, out renderer))
            {
                // If no renderer is registered under the empty key, this indexer throws
                // `KeyNotFoundException`.
                renderer = mRenderersByType[string.Empty];
            }

            return renderer;
        }

        #region INeedleAppearanceServiceCF Members

        void INeedleAppearanceServiceCF.DrawNeedle(string needleType, OffscreenGraphics graphics, ICircularMeterInfo meter)
        {
            GetRenderer(needleType).DrawNeedle(needleType, graphics, meter);
        }

        void INeedleAppearanceServiceCF.RegisterNeedleRenderer(INeedleRendererCF renderer)
        {
            foreach(var supportedType in renderer.SupportedNeedleTypes)
            {
                // `Dictionary.Add` throws `ArgumentException` when a type is already registered by
                // any renderer.
                mRenderersByType.Add(supportedType, renderer);
            }
        }

        #endregion
    }
}
