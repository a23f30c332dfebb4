/*
 * Gives scripts fill, outline and outline-thickness access for any adapted element. Brushes are
 * read and written through BrushHelper, keyed by the IFillInfo or IStrokeInfo appearance role.
 * Thickness goes through the element's appearance adapter, and an element without one reads as 0
 * and ignores writes. The explicit interface members accept the interface brush type and hand it
 * to the public properties.
 */
using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Script
{
    public class ColorElementAdapter : ElementAdapter, IColorControlAdapter
    {
        private WPFToCFBrushConverter m_brushConverter;

        /// <summary>
        /// Created on first access with a null argument and then reused, so every caller of this
        /// adapter shares one converter.
        /// </summary>
        public WPFToCFBrushConverter WPFToCFBrushConverter
        {
            get
            {
                if (m_brushConverter == null)
                {
                    m_brushConverter = new WPFToCFBrushConverter(null);
                }

                return m_brushConverter;
            }
        }

        /// <summary>
        /// The generic argument picks which appearance part BrushHelper reads or writes: IFillInfo
        /// here, IStrokeInfo for Outline.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual BrushCF Fill
        {
            get
            {
                return BrushHelper.GetBrush<IFillInfo>(AdaptedObject);
            }

            set
            {
                BrushHelper.ApplyBrush<IFillInfo>(AdaptedObject, value);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual BrushCF Outline
        {
            get
            {
                return BrushHelper.GetBrush<IStrokeInfo>(AdaptedObject);
            }

            set
            {
                BrushHelper.ApplyBrush<IStrokeInfo>(AdaptedObject, value);
            }
        }

        /// <summary>
        /// Returns 0 both when the element has no appearance adapter and when that adapter has no
        /// default stroke, so 0 does not tell these cases apart.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual double OutlineThickness
        {
            get
            {
                IAppearanceAdapter adapter = AppearanceAdapterService.GetAdapter(AdaptedObject);
                if (adapter == null || adapter.DefaultStrokeInfo == null)
                {
                    return 0;
                }

                return adapter.DefaultStrokeInfo.Thickness;
            }

            // Exits without error in the same two missing cases the getter covers.
            set
            {
                IAppearanceAdapter adapter = AppearanceAdapterService.GetAdapter(AdaptedObject);
                if (adapter == null)
                {
                    return;
                }

                IStrokeInfo strokeInfo = adapter.DefaultStrokeInfo;
                if (strokeInfo == null)
                {
                    return;
                }

                // The stroke is assigned back after its thickness changes, so the update passes
                // through the adapter's DefaultStrokeInfo setter whether or not the getter handed
                // out a shared instance.
                strokeInfo.Thickness = value;
                adapter.DefaultStrokeInfo = strokeInfo;
            }
        }

        IBrushCF IColorControlAdapter.Fill
        {
            get
            {
                return Fill;
            }

            // An IBrushCF that is not a BrushCF arrives at Fill as null; Outline below converts
            // the same way.
            set
            {
                Fill = value as BrushCF;
            }
        }

        IBrushCF IColorControlAdapter.Outline
        {
            get
            {
                return Outline;
            }

            set
            {
                Outline = value as BrushCF;
            }
        }

        double IColorControlAdapter.OutlineThickness
        {
            get
            {
                return OutlineThickness;
            }

            set
            {
                OutlineThickness = value;
            }
        }
    }
}
