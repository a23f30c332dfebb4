/*
 * Builds the storage-selector entry for the application data folder from translated texts and a
 * fixed icon path. The label is reused in a "label: description" tooltip, and the given path is
 * passed through.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;
namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public static class NodeHelper
    {
        public static Node CreateAppDataNode(string appDataPath)
        {
            return new Node(MultiLanguageCFExtension.GetTranslation(TextsCF.StorageLocationEnumAppdata),
                NodeType.AppData,
                $"{MultiLanguageCFExtension.GetTranslation(TextsCF.StorageLocationEnumAppdata)}: {MultiLanguageCFExtension.GetTranslation(TextsCF.StorageLocationEnumAppdataDescription)}",
                appDataPath, 
                @"StorageSelector\appdata-28.png");
        }
    }
}
