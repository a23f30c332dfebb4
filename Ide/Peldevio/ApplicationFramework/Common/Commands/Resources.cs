namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Parameter names the commands report in argument exceptions.
    /// </summary>
    internal static class Resources
    {
        public const string ParameterContainingViewModel = "containingViewModel";
        public const string ParameterContainingElement = "containingElement";
        public const string ParameterExecute = "execute";
    }
}
