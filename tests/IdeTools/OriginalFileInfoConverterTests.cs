using System;
using System.Drawing;
using Peldevio.ApplicationFramework.Tools.Symbol.Service;
using Xunit;

namespace Tests.IdeTools
{
    public class OriginalFileInfoConverterTests
    {
        [Fact]
        public void AStoredImageFileInfoReadsBackAsWritten()
        {
            var converter = new OriginalFileInfoConverter();
            var infoType = typeof(OriginalFileInfoConverter).Assembly.GetType("Peldevio.ApplicationFramework.Tools.Symbol.Service.OriginalFileInfo");
            var info = Activator.CreateInstance(infoType, @"C:\images\pump.png", new DateTime(2024, 5, 6, 7, 8, 9), new Size(16, 24));

            var stored = converter.ConvertToString(info);
            var readBack = converter.ConvertFrom(stored);

            Assert.NotNull(readBack);
            Assert.Equal(stored, converter.ConvertToString(readBack));
        }
    }
}
