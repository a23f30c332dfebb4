namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Tag name parts the designer import's conversion helper builds and strips.
    /// No code in the repository shows these values, so each stands for its own member name.
    /// </summary>
    public static class ConstantValues
    {
        public const string GlobalDataItemNo = "GlobalDataItemNo";
        public const string ControllerAndTagAddressIncludeSyntax = "ControllerAndTagAddressIncludeSyntax";
        public const string ControllerAndTagAddressIgnoreSyntax = "ControllerAndTagAddressIgnoreSyntax";
    }
}
