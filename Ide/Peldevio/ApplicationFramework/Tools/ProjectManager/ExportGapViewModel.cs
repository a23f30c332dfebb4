/*
 * Holds four publish options so the export dialog can bind to them. The properties raise no change
 * notifications, so a binding reads a value once and does not see later changes made in code.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
  public sealed class ExportGapViewModel
  {
    /// <summary>
    /// Each argument is copied into the settable property of the same name.
    /// </summary>
    public ExportGapViewModel(bool publishReadyToRun, bool publishSingleFile, bool publishSelfContained, bool publishTrimmed)
    {
      this.PublishReadyToRun = publishReadyToRun;
      this.PublishSingleFile = publishSingleFile;
      this.PublishSelfContained = publishSelfContained;
      this.PublishTrimmed = publishTrimmed;
    }


    public bool PublishReadyToRun { get; set; }
    public bool PublishSingleFile { get; set; }
    public bool PublishSelfContained { get; set; }
    public bool PublishTrimmed { get; set; }
  }
}
