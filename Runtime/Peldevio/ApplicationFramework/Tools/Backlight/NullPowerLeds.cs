using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Backlight
{
    public class NullPowerLeds : IPowerLeds
    {
        private int _blueIntensity;
        private int _redIntensity;
        private int _greenIntensity ;
        private int _blinkFrequency ;

        public NullPowerLeds()
        {
            // Blue starts at 100 while red, green and blink frequency keep the default 0.
            BlueIntensity = 100;
        }

        public int BlueIntensity
        {
            get
            {
                return _blueIntensity;
            }
            set
            {
                _blueIntensity = value;
            }
        }

        public int RedIntensity
        {
            get
            {
                return _redIntensity;
            }
            set
            {
                _redIntensity = value;
            }
        }

        public int GreenIntensity
        {
            get
            {
                return _greenIntensity;
            }
            set
            {
                _greenIntensity = value;
            }
        }

        public int BlinkFrequency
        {
            get
            {
                return _blinkFrequency;
            }
            set
            {
                _blinkFrequency = value;
            }
        }

        /// <summary>
        /// None of the four events is ever raised here, so subscribers are not notified when a
        /// property changes.
        /// </summary>
        public event EventHandler BlueIntensityChanged;
        public event EventHandler RedIntensityChanged;
        public event EventHandler GreenIntensityChanged;
        public event EventHandler BlinkFrequencyChanged;
    }
}
