/*
 * Holds the file names of the branded additional content and panel group XML files.
 */
namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    public class HelpGeneratorConstants
    {
        public const string BrandedAdditionalContentFile = "AdditionalContent.xml";
        public const string PanelNamesFile = "PanelGroups.xml";
    }
}
