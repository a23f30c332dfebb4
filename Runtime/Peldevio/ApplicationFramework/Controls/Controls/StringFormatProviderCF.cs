/*
 * Registered as the platform-factory `IStringFormatProvider` for Windows CE on every CPU
 * architecture. When the caller passes no format, it supplies a new one aligned Near both
 * horizontally and vertically. Otherwise it returns the caller's instance unchanged.
 */
using System.Drawing;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [PlatformFactory(typeof(StringFormatProviderCF), typeof(IStringFormatProvider), null, 0)]
    [PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.All)]
    public class StringFormatProviderCF : IStringFormatProvider
    {
        #region Implementation of IStringFormatProvider

        /// <summary>
        /// The explicit interface member forwards here, so an override changes what every interface
        /// caller receives.
        /// </summary>
        protected virtual StringFormat CreateStringFormat(StringFormat stringFormat)
        {
            if (stringFormat == null)
            {
                stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Near;
                stringFormat.LineAlignment = StringAlignment.Near;
            }
            return stringFormat;
        }

        StringFormat IStringFormatProvider.CreateStringFormat(StringFormat c)
        {
            return CreateStringFormat(c);
        }

        #endregion
    }
}
