/*
 * Picks an image for a MessageBoxImage value so a dialog can bind its icon in a one-way binding.
 * Each converter instance owns one BitmapHelper that turns the project's resource images into
 * ImageSource objects.
 */
namespace Peldevio.ApplicationFramework.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using Peldevio.ApplicationFramework.Common.Graphics;

    [ValueConversion(typeof(MessageBoxImage), typeof(ImageSource))]
    public class MessageBoxImageToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Created once per converter and reused by every conversion it makes.
        /// </summary>
        private readonly BitmapHelper bitmapHelper;

        public MessageBoxImageToImageSourceConverter()
        {
            this.bitmapHelper = new BitmapHelper();
        }

        protected virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The type check compares the value's exact runtime type, so the value itself must not
            // be null.
            if (value.GetType() != typeof(MessageBoxImage))
            {
                return null;
            }

            var messageBoxImage = (MessageBoxImage)value;

            // MessageBoxImage members share numbers (Warning equals Exclamation, Error and Stop
            // equal Hand, Asterisk equals Information), so those aliases reach the same cases.
            switch (messageBoxImage)
            {
                case MessageBoxImage.Exclamation:
                    {
                        return this.bitmapHelper.CreateImageSourceFromImage(Common.Properties.Resources.QuestionImage);
                    }
                case MessageBoxImage.Hand:
                    {
                        return this.bitmapHelper.CreateImageSourceFromImage(Common.Properties.Resources.HangImage);
                    }
                case MessageBoxImage.Information:
                    {
                        return this.bitmapHelper.CreateImageSourceFromImage(Common.Properties.Resources.InfoImage);
                    }
            }

            // None and Question match no case and yield null, so no image is shown.
            return null;
        }

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return this.Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
