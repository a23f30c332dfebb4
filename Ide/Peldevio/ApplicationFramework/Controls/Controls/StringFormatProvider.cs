/*
 * Registers, for any target platform, a factory-created provider of GDI+ string formats. Each call
 * returns a new generic-typographic format with clipping disabled and vertical centering, and the
 * format passed in is not read.
 */
using System.Drawing;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [PlatformFactory(typeof(StringFormatProvider), typeof(IStringFormatProvider))]
    [PlatformFactoryUsage(TargetPlatform.Any)]
    public class StringFormatProvider : IStringFormatProvider
    {
        protected virtual StringFormat CreateStringFormat(StringFormat stringFormat)
        {
            // Builds a copy of GenericTypographic, so the flag and alignment changes do not touch
            // the shared static instance.
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            sf.FormatFlags |= StringFormatFlags.NoClip;
            sf.LineAlignment = StringAlignment.Center;
            return sf;
        }

        /// <summary>
        /// The explicit interface member forwards to the protected virtual, so subclasses can
        /// override the format returned through the interface.
        /// </summary>
        StringFormat IStringFormatProvider.CreateStringFormat(StringFormat stringFormat)
        {
            return CreateStringFormat(stringFormat);
        }
    }
}
