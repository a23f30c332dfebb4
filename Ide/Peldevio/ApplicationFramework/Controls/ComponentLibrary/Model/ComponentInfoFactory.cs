namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model
{
    /// <summary>
    /// Stand-in for the vector (SVG) to XAML converter, which stands nowhere in the project and is
    /// served by no package: no vector file can be converted, so the symbol service reports the
    /// file as not added.
    /// </summary>
    public class ComponentInfoFactory : IComponentInfoFactory
    {
        public bool TryCreateVectorComponent(string symbolName, string filePath, ref string resultPath)
        {
            return false;
        }
    }
}
