/*
 * Holds a screen's name and screen id, set once in the constructor; the merge command compares
 * screens by either value.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen
{
    public class ScreenCoreInfo
    {
        public ScreenCoreInfo(string Name_, string ScreenId_)
        {
            Name = Name_;
            ScreenId = ScreenId_;
        }

        public string Name { get; private set; }

        public string ScreenId { get; private set; }
    }
}
