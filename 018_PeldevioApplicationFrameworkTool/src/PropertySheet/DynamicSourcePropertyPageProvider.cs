namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    internal partial class DynamicSourcePropertyPageProvider : PropertyPageProvider
    {
    }
}
