namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// An item of an <see cref="ImageTextComboBox"/>: the name it shows.
    /// </summary>
    public class ImageTextItemInfo
    {
        public ImageTextItemInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
