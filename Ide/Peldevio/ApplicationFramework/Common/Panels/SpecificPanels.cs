/*
 * Holds two panel-name constants, each equal to its own name.
 */
namespace Peldevio.ApplicationFramework.Common.Panels
{
    public class SpecificPanels
    {
        public const string PT5F = "PT5F";
        public const string PT7F = "PT7F";
    }
}
