namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Utilities
{
    /// <summary>
    /// The designer's file type checks for the component library: a component library file (what
    /// the controls' ComponentLibraryHelper names so) and a vector file, which the component info
    /// factory turns into a XAML component before it is added as a symbol.
    /// </summary>
    public static class ComponentLibraryHelperIde
    {
        // Compared without the dot and in lower case, as ComponentLibraryHelper.IsFileType does.
        private static readonly string[] VectorFileTypes = new[] { "svg" };

        public static bool IsComponentLibraryFile(string fileName)
        {
            return ComponentLibraryHelper.IsComponentLibraryFile(fileName);
        }

        public static bool IsVectorFile(string fileName)
        {
            return ComponentLibraryHelper.IsFileType(fileName, VectorFileTypes);
        }
    }
}
