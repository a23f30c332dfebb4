/*
 * Holds one decoded animation frame: its position in the sequence, display delay, size and WPF
 * image. The setters are internal, so only code in this assembly fills these values, and outside
 * callers can only read them.
 */
namespace Peldevio.ApplicationFramework.Common.Graphics
{
    using System;
    using System.Windows.Media;

    public class FrameInfo
    {
        #region Constants

        private const int MinimumDelayInMilliseconds = 20;

        #endregion

        #region Fields

        private TimeSpan delay;

        private int index;

        private ImageSource image;

        private int width;

        private int height;

        #endregion

        #region Properties

        public int Index
        {
            get
            {
                return this.index;
            }

            internal set
            {
                this.index = value;
            }
        }

        public ImageSource Image
        {
            get
            {
                return this.image;
            }

            internal set
            {
                this.image = value;
            }
        }

        public TimeSpan Delay
        {
            get
            {
                return this.delay;
            }

            internal set
            {
                // Delays under 20 ms are raised, so 0 or 10 ms become 20 ms while 50 ms stays.
                // Only the setter clamps, so a Delay that is never assigned reads as zero.
                this.delay = value.TotalMilliseconds < MinimumDelayInMilliseconds ?
                    TimeSpan.FromMilliseconds(MinimumDelayInMilliseconds) : value;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }

            internal set
            {
                this.width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }

            internal set
            {
                this.height = value;
            }
        }
        #endregion
    }
}
