/*
 * Holds one mutable location string, null until it is assigned.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public class GlobalProjectSettings
    {
        private string _location;

        public string Location { get => _location; set => _location = value; }
    }
}
