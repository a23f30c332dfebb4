// Stand-in for ActiproSoftware.Windows.Controls.Docking.Serialization.DockSiteLayoutSerializer (Actipro Docking, not served): saves which tool windows are open and where, and restores that on the windows with the same names.
using System;
using System.Linq;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    public class DockSiteLayoutSerializer
    {
        public void SaveToFile(string fileName, DockSite dockSite)
        {
            var root = new XElement("DockSiteLayout",
                dockSite.ToolWindows.Select(w => new XElement("ToolWindow",
                    new XAttribute("Name", w.Name ?? string.Empty),
                    new XAttribute("State", w.State),
                    new XAttribute("IsOpen", w.IsOpen))));
            root.Save(fileName);
        }

        public void LoadFromFile(string fileName, DockSite dockSite)
        {
            var root = XElement.Load(fileName);
            if (root.Name != "DockSiteLayout")
            {
                throw new FormatException("Not a dock site layout: " + fileName);
            }

            foreach (var element in root.Elements("ToolWindow"))
            {
                var window = dockSite.ToolWindows.FirstOrDefault(w => w.Name == (string)element.Attribute("Name"));
                if (window == null)
                {
                    continue;
                }

                dockSite.SetState(window, (DockingWindowState)Enum.Parse(typeof(DockingWindowState), (string)element.Attribute("State")));
                if ((bool)element.Attribute("IsOpen"))
                {
                    window.Open();
                }
                else
                {
                    window.Close();
                }
            }
        }
    }
}
