namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// How an <see cref="ImageTextComboBox"/> shows its items.
    /// </summary>
    public enum ItemStyles
    {
        Default,
        Text,
        TextOnly,
        NameOnly,
        ImageOnly,
        ImageAndText,
    }
}
