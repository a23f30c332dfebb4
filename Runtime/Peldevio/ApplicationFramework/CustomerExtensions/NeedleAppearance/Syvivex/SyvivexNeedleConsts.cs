/*
 * Holds the string names of the TwinPropeller and CorkScrew needle appearances.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.NeedleAppearance.Syvivex
{
    public static class SyvivexNeedleConsts
    {
        public const string TwinPropeller = "TwinPropeller";
        public const string CorkScrew = "CorkScrew";
    }
}
