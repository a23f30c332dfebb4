using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Upgrades a project file of an older generation (GenerationConverter implements it).
    /// </summary>
    public interface IGenerationConverter
    {
        bool Upgrade(string projectFilePath, XDocument document);
    }
}
