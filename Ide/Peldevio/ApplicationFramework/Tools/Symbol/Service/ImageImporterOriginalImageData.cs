using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace Peldevio.ApplicationFramework.Tools.Symbol.Service
{
    /// <summary>
    /// Lets the file info be stored as a single text value and read back through
    /// OriginalFileInfoConverter.
    /// </summary>
    [TypeConverter(typeof(OriginalFileInfoConverter))]
    internal class OriginalFileInfo
    {
        public OriginalFileInfo(string path, DateTime modified, Size cachedImageSize)
        {
            FileName = path;
            LastModified = modified;
            CachedImageSize = cachedImageSize;
        }

        public string FileName { get; private set; }

        public Size CachedImageSize { get; private set; }

        public DateTime LastModified { get; private set; }
    }

    public class OriginalFileInfoConverter : TypeConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var info = value as OriginalFileInfo;
            // Only an OriginalFileInfo going to string is handled here; every other pair falls
            // through to the base converter.
            if (info != null && destinationType == typeof(string))
            {
                var fileInfo = (OriginalFileInfo)value;
                // The size goes through the invariant converter so its own separator stays stable;
                // the whole value then reads like "C:\a.png,<date>,16, 16", and the size text is
                // kept whole as the last part when read back.
                var sizeString = new SizeConverter().ConvertToInvariantString(fileInfo.CachedImageSize);
                return $"{fileInfo.FileName},{fileInfo.LastModified},{sizeString}";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var stringValue = value as string;
            // Non-string input is passed to the base converter, which throws for types it cannot
            // convert.
            if (stringValue == null)
                return base.ConvertFrom(context, culture, value);

            try
            {
                // The text is split into at most three parts, so the size keeps its own comma;
                // a file name or date containing a comma shifts the parts and fails to parse.
                var splitted = ((string)value).Split(new[] { ',' }, 3);
                if (splitted.Length != 3)
                    return null;
                var fileName = splitted[0];
                // The date is parsed with the current culture while ConvertTo writes it with
                // culture-sensitive formatting, so a value written under one culture may fail to
                // parse under another; any failure here lands in the catch and returns null.
                var date = DateTime.Parse(splitted[1]);
                var size = (Size)new SizeConverter().ConvertFromInvariantString(splitted[2]);
                return new OriginalFileInfo(fileName, date, size);
            }
            catch (Exception)
            {
                // ignored
            }

            return null;
        }
    }
}
