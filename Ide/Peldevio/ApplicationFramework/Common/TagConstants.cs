using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Common
{
    /// <summary>
    /// Type names of the designers the project manager adds through Type.GetType.
    /// </summary>
    public static class TagConstants
    {
        // Screen is in the IDE assembly, the one calling Type.GetType.
        public const string ScreenDesignerTypeName = "Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen";

        public static readonly string DataSourceContainerTypeName = typeof(DataSourceContainer).AssemblyQualifiedName;
    }
}
