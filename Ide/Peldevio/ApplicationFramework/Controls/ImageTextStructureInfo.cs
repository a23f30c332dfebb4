namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// An item of an <see cref="ImageTextComboBox"/> that names a structure (a recipe, a field, an element).
    /// </summary>
    public class ImageTextStructureInfo : ImageTextItemInfo
    {
        public ImageTextStructureInfo(string name)
            : base(name)
        {
        }
    }
}
