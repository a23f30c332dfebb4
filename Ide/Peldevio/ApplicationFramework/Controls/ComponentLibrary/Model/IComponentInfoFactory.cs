namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model
{
    /// <summary>
    /// Makes component library components; the symbol service has it turn a vector file into a
    /// component file under the symbol's name, the path of the made file coming back in
    /// resultPath. False when the file could not be converted.
    /// </summary>
    public interface IComponentInfoFactory
    {
        bool TryCreateVectorComponent(string symbolName, string filePath, ref string resultPath);
    }
}
