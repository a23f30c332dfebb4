namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
    /// <summary>
    /// Marks a screen element of a legacy kind, which the legacy item finder lists.
    /// </summary>
    public interface ILegacyItem
    {
    }
}
