using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Graphics;
using Xunit;

namespace Tests.IdeControls
{
    public class AnimatedGifDetectionTests
    {
        // A 1x1 GIF89a with a two-colour table and the looping block animated GIFs carry; each frame
        // is a graphic control block and one image.
        private static readonly byte[] Header = { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61, 1, 0, 1, 0, 0x80, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0xFF,
            0x21, 0xFF, 0x0B, 0x4E, 0x45, 0x54, 0x53, 0x43, 0x41, 0x50, 0x45, 0x32, 0x2E, 0x30, 3, 1, 0, 0, 0 };
        private static readonly byte[] Frame = { 0x21, 0xF9, 4, 0, 10, 0, 0, 0, 0x2C, 0, 0, 0, 0, 1, 0, 1, 0, 0, 2, 2, 0x44, 1, 0 };

        [Fact]
        public void OnlyAGifWithMoreThanOneFrameIsPlayedAsAnAnimationAndTheStreamCanBeReadAgain()
        {
            using (var single = Gif(1))
            using (var animated = Gif(2))
            {
                Assert.False(AnimatedGifHelper.IsSupported(single));
                Assert.True(AnimatedGifHelper.IsSupported(animated));
                Assert.Equal(0, animated.Position);
            }
        }

        private static MemoryStream Gif(int frames)
        {
            return new MemoryStream(Header.Concat(Enumerable.Repeat(Frame, frames).SelectMany(f => f)).Concat(new byte[] { 0x3B }).ToArray());
        }
    }
}
