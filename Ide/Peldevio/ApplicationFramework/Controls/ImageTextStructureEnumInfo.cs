namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// An item of an <see cref="ImageTextComboBox"/> that stands for a value: the text it shows and the key
    /// stored when it is chosen.
    /// </summary>
    public class ImageTextStructureEnumInfo : ImageTextStructureInfo
    {
        public ImageTextStructureEnumInfo(string name, string key)
            : base(name)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
