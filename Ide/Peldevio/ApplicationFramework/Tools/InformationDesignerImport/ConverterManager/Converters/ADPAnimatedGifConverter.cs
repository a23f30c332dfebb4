/*
 * Builds an AnimatedPicture control for an imported element, applies the shared picture settings
 * to it, and binds the element's data item to the control's tag property.
 */
#region Usings

using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.SymbolConverters;

#endregion


namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("ADPAnimatedGifSymbol")]
    public class ADPAnimatedGifConverter : SymbolConverter
    {
        #region Overrides

        protected override UIElement CreateControl()
        {
            var picture = new AnimatedPicture();
            this.SetPictureProperties(picture);

            // Binds the data item to the application's tag property constant on the new picture.
            this.SetDataItemBinding(ApplicationConstants.TagProperty, picture);

            return picture;
        }
        #endregion
    }
}
