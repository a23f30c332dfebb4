namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A project file loaded as XML, with the versions and converter state stored in it; the
    /// conversion pipeline and the upgrade assistant read and write it.
    /// </summary>
    public interface IProjectDocument
    {
        System.Xml.Linq.XDocument Document { get; }

        string FilePath { get; }

        System.Version PeldevioVersion { get; }

        int? LastConverterKey { get; }

        System.Version CoreApiVersion { get; }

        int ProjectGeneration { get; }

        UnsupportedFeatureVersion PreviousUpgradeAssistantVersion { get; }

        UnsupportedFeatureVersion UpgradeAssistantVersion { get; }

        void Save();
    }
}
