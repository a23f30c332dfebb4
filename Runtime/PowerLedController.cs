using System;
using Peldevio.ApplicationFramework.Interfaces;

/// <summary>
/// Holds the intensities of the red, green and blue LEDs and their blinking frequency.
/// </summary>
internal class PowerLedController : IPowerLeds
{
    ushort redIntensity;
    ushort blueIntensity;
    ushort greenIntensity;
    double blinkFrequency;

    /// <summary>
    /// Gets or sets the intensity of the red LED.
    /// </summary>    
    public ushort RedIntensity
    {
        get
        {
            return redIntensity;
        }
        set
        {
            if (value != redIntensity)
            {
                redIntensity = value;
                RedIntensityChanged?.Invoke(this, EventArgs.Empty);
            } // if
        } // set
    } // RedIntensity

    /// <summary>
    /// Gets or sets the intensity of the blue LED.
    /// </summary>
    public ushort BlueIntensity
    {
        get
        {
            return blueIntensity;
        }
        set
        {
            if (value != blueIntensity)
            {
                blueIntensity = value;
                BlueIntensityChanged?.Invoke(this, EventArgs.Empty);
            } // if
        } // set
    } // BlueIntensity

    /// <summary>
    /// Gets or sets the intensity of the green LED.
    /// </summary>
    public ushort GreenIntensity
    {
        get
        {
            return greenIntensity;
        }
        set
        {
            if (value != greenIntensity)
            {
                greenIntensity = value;
                GreenIntensityChanged?.Invoke(this, EventArgs.Empty);
            } // if
        } // set
    } // GreenIntensity

    /// <summary>
    /// Gets or sets the blinking frequency of the LEDs.
    /// </summary>
    public double BlinkFrequency
    {
        get
        {
            return blinkFrequency;
        }
        set
        {
            if (value != blinkFrequency)
            {
                blinkFrequency = value;
                BlinkFrequencyChanged?.Invoke(this, EventArgs.Empty);
            } // if
        } // set
    } // BlinkFrequency

    /// <summary>
    /// Occurs when the BlueIntensity property changes.
    /// </summary>
    public event EventHandler BlueIntensityChanged;

    /// <summary>
    /// Occurs when the RedIntensity property changes.
    /// </summary>
    public event EventHandler RedIntensityChanged;

    /// <summary>
    /// Occurs when the GreenIntensity property changes.
    /// </summary>
    public event EventHandler GreenIntensityChanged;

    /// <summary>
    /// Occurs when the BlinkFrequency property changes.
    /// </summary>
    public event EventHandler BlinkFrequencyChanged;
} // PowerLedController
