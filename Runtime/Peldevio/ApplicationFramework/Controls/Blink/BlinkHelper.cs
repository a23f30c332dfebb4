namespace Peldevio.ApplicationFramework.Controls.Blink
{
    /// <summary>
    /// Adjusts interval on specific platforms
    /// </summary>
    public static class BlinkHelper
    {
        public static int AdjustBlinkInterval(int blinkInterval, bool isWinCEtarget)
        {
            if (blinkInterval % 2 == 1)                         // Round odd values up to make them even
                blinkInterval++;

            if (isWinCEtarget)
            {
                if (blinkInterval < 400)
                    blinkInterval = 400;
            }
            else
            {
                if (blinkInterval < 200)
                    blinkInterval = 200;
            }

            if (blinkInterval > 10000)
                blinkInterval = 10000;

            return blinkInterval;
        }
    }
}
