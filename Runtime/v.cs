/// <summary>
/// A disk drive as DiskDriveCim reads it: its id, media type and plug-and-play id.
/// </summary>
internal sealed class v
{
  internal readonly string knb;

  internal readonly string knc;

  internal readonly string knd;

  internal v( string knb, string knc, string knd )
  {
    this.knb = knb;
    this.knc = knc;
    this.knd = knd;
  }

  /// <summary>
  /// Gets the drive's media type.
  /// </summary>
  public string MediaType => knc;

  /// <summary>
  /// Gets the plug-and-play id of the drive.
  /// </summary>
  public string PNPDeviceID => knd;
}
