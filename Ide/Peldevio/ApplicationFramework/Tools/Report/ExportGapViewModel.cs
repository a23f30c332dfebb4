/*
 * Holds four publish flags for the export window, set by the constructor and writable afterwards
 * through the bound properties.
 */
namespace Peldevio.ApplicationFramework.Tools.Report
{
    public sealed class ExportGapViewModel
    {
        public ExportGapViewModel(
            bool publishReadyToRun,
            bool publishSingleFile,
            bool publishSelfContained,
            bool publishTrimmed
        )
        {
            PublishReadyToRun = publishReadyToRun;
            PublishSingleFile = publishSingleFile;
            PublishSelfContained = publishSelfContained;
            PublishTrimmed = publishTrimmed;
        }
        
        public bool PublishReadyToRun { get; set; }
        public bool PublishSingleFile { get; set; }
        public bool PublishSelfContained { get; set; }
        public bool PublishTrimmed { get; set; }
    }
}
