namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    /// <summary>
    /// A screen element that names the kind it is counted under in the screen object metadata.
    /// </summary>
    public interface IScreenObjectMetadataKey
    {
        string GetKey();
    }
}
