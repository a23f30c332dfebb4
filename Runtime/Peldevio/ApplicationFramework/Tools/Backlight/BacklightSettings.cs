namespace Peldevio.ApplicationFramework.Tools.Backlight
{
  /// <summary>
  /// Contains Backlight Setting values.
  /// </summary>
  public class BacklightSettings
  {
    private bool automaticallyTurnOffBacklight;
    private double backlightTimeout;
    private bool keepBacklightOnIfNotifierWindowIsVisible;

    /// <summary>
    /// Initializes a new instance
    /// </summary>
    public BacklightSettings()
    {
    }

    /// <summary>
    /// Gets or sets a value indicating whether AutomaticallyTurnOffBacklight is on or off.
    /// </summary>
    public bool AutomaticallyTurnOffBacklight
    {
      get
      {
        return this.automaticallyTurnOffBacklight;
      }

      set
      {
        this.automaticallyTurnOffBacklight = value;
      }
    }
    
    /// <summary>
    /// Gets or sets the BacklightTimeout value
    /// </summary>
    public double BacklightTimeout
    {
      get
      {
        return this.backlightTimeout;
      }

      set
      {
        this.backlightTimeout = value;
      }
    }
    
    /// <summary>
    /// Gets or sets a value indicating whether KeepBacklightOnIfNotifierWindowIsVisible is on or off.
    /// </summary>
    public bool KeepBacklightOnIfNotifierWindowIsVisible
    {
      get
      {
        return this.keepBacklightOnIfNotifierWindowIsVisible;
      }

      set
      {
        this.keepBacklightOnIfNotifierWindowIsVisible = value;
      }
    }
  }
}
