using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Configurations;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Used for Peldevio's ScreenResolution Profile class we provide.
    /// </summary>
    public class ScreenResolution : IComparable
    {
        # region Private field

        private readonly Size resolution;

        # endregion

        # region Public constructor

        /// <summary>
        /// Construst the instance of ScreenResolution.
        /// </summary>
        /// <param name="width">Screen width</param>
        /// <param name="height">Screen height</param>
        public ScreenResolution(double width, double height)
        {
            resolution = new Size(width, height);
        }

        # endregion
            
        # region Public properties

        /// <summary>
        /// Get resolution width
        /// </summary>
        public double Width
        {
            get { return resolution.Width; }
        }
        
        /// <summary>
        /// Get resolution height
        /// </summary>
        public double Height
        {
            get { return resolution.Height; }
        }
        
        /// <summary>
        /// Get Resolution Size
        /// </summary>
        public Size Size
        {
            get { return resolution; }
        }

        #endregion

        #region Public method

        /// <summary>
        /// Returns a string that represents the current ScreenResolution.
        /// </summary>
        /// <returns>A string that represents the current object</returns>
        public override string ToString()
        {
            // The fractional part is truncated, so 1024.7 x 768 prints as "1024*768".
            return string.Format("{0}*{1}", (int)Width, (int)Height);
        }

        #endregion

        #region IComparable implementation
        
        /// <summary>
        /// Compare screen resolution width and height
        /// </summary>
        /// <param name="obj">object</param>
        /// <returns>来自 IComparable.CompareTo 的值</returns>
        public int CompareTo(object obj)
        {
            ScreenResolution other = obj as ScreenResolution;
            if (other == null)
            {
                // Comparing with null or with a non-ScreenResolution throws instead of sorting it
                // first.
                throw new ArgumentException();
            }

            int result;
            // Ordering is by width first, then height, so 800*600 sorts before 1024*480.
            result = Width.CompareTo(other.Width);
            if (result != 0)
            {
                return result;
            }
            result = Height.CompareTo(other.Height);
            return result;
        }
        
        #endregion

        #region Static methods

        /// <summary>
        /// Parse "Width*Height" format resolution string to ScreenResolution instance
        /// </summary>
        /// <param name="resoulutionString">resource string of "Width*Height" format</param>
        /// <returns>screen resolution class contains resolution size.</returns>
        public static ScreenResolution Parse(string resoulutionString)
        {
            if (string.IsNullOrEmpty(resoulutionString) || !resoulutionString.Contains("*"))
            {
                return null;
            }
            char[] star = { '*' };
            // Only the first star splits the string, so "800*600*1" fails parsing on "600*1".
            string[] resolutionSize = resoulutionString.Split(star, 2);
            if (resolutionSize.Length != 2)
            {
                return null;
            }
            double width;
            // TryParse uses the current culture, so decimal and group separators follow local
            // settings.
            if (!double.TryParse(resolutionSize[0], out width))
            {
                return null;
            }
            double height;
            if (!double.TryParse(resolutionSize[1], out height))
            {
                return null;
            }
            // Both sides must lie in 250..4200 inclusive; out-of-range values give null, not an
            // exception.
            if (width < 250 || width > 4200)
            {
                return null;
            }
            if (height < 250 || height > 4200)
            {
                return null;
            }
            return new ScreenResolution(width, height);
        }
        
        #endregion
    }
}
