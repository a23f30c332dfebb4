/*
 * Text element that draws its `Text` over the base painting with a `Foreground` brush. Its
 * `StringFormat` is built by an `IStringFormatProvider` created through the platform factory
 * service.
 */
using System.Drawing;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class TextBlockCF : TextBase
    {
        private IStringFormatProvider mStringFormatProvider;

        #region Overrides of TextBase
        
        protected override StringFormat StringFormat
        {
            get
            {                
                // The provider is resolved on first read and cached in the field for later reads.
                if(mStringFormatProvider == null)
                {
                    mStringFormatProvider = ServiceContainerCF.GetService<Core.Api.DI.PlatformFactory.IPlatformFactoryService>().Create<IStringFormatProvider>();
                }
                // Each read passes the base format to the provider. With `StringFormatProviderCF`,
                // a null base format yields a new Near/Near format on every call.
                return mStringFormatProvider.CreateStringFormat(base.StringFormat);
            }
        }

        public override void OnPaint(OffscreenGraphics offscreenGraphics)
        {
            base.OnPaint(offscreenGraphics);

            // A new brush is created on every paint.
            var foreBrush = offscreenGraphics.CreateSolidBrush(Foreground);
            offscreenGraphics.DrawString(Text, Font, foreBrush, Left, Top, Width, Height, StringFormat);
        }        

        #endregion
    }
}
