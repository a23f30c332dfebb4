/*
 * Gives the location of the screen ID XML file, in the Projects folder under the application
 * startup path; the property is virtual so tests can redirect it.
 */
using System.IO;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class ScreenIDSettings
    {
        public const string ScreenIDFile = "ScreenIDs.xml";

        public virtual string PathToXmlFile => Path.Combine(PeldevioApplication.StartupPath, "Projects/ScreenIDs.xml");
    }
}
