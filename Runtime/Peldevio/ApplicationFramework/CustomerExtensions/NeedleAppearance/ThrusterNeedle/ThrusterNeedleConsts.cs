/*
 * Holds the string name of the ThrusterNeedle needle appearance.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.ThrusterNeedle
{
    public static class ThrusterNeedleConsts
    {
        public const string ThrusterNeedle = "ThrusterNeedle";
    }
}
