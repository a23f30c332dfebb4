using System.IO;

namespace Peldevio.ApplicationFramework.Common.Graphics
{
    public partial class BitmapHelper
    {
        /// <summary>
        /// Writes the whole content of a stream holding an encoded image to a bitmap file; an
        /// existing file is overwritten.
        /// </summary>
        public void SaveStreamToBitmap(Stream imageStream, string filePath)
        {
            imageStream.Position = 0;
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                imageStream.CopyTo(fileStream);
            }
        }
    }
}
