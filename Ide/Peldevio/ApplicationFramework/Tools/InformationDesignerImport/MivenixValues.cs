namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Values the alarm server converter compares a tag with in its action conditions.
    /// </summary>
    internal static class MivenixValues
    {
        // A condition value is the number as text (the graphic block converter's condition is "0").
        public const string One = "1";
    }
}
