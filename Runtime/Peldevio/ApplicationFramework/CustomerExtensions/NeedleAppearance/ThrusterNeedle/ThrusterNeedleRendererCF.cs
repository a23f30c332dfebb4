/*
 * Renderer that claims the single needle name "Thruster" and draws it as a corkscrew using the
 * inherited DrawCorkScrew helper.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Common;
using Peldevio.ApplicationFramework.Controls.Controls;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.ThrusterNeedle
{
    public class ThrusterNeedleRendererCF : CustomerSpecificNeedleRendererCF
    {
            /// <summary>
            /// Static, so the name list can be read without an instance; it yields exactly one
            /// entry.
            /// </summary>
            public static IEnumerable<string> SupportedNeedleNames
        {
            get
            {
                yield return "Thruster";
            }
        }

        /// <summary>
        /// Returns the same static list, so both members always report the same names.
        /// </summary>
        protected override IEnumerable<string> SupportedNeedleTypes
        {
            get
            {
                return SupportedNeedleNames;
            }
        }

        /// <summary>
        /// needleName is ignored here, so every supported name gets the corkscrew shape.
        /// </summary>
        protected override void DrawNeedle(string needleName, OffscreenGraphics graphics, ICircularMeterInfo info)
        {
            DrawCorkScrew(graphics, info);
        }
    }
}
