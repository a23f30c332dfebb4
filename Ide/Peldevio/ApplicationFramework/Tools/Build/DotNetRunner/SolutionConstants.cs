namespace Peldevio.ApplicationFramework.Tools.Build.DotNetRunner
{
    /// <summary>
    /// Messages the .NET runner's argument checks report.
    /// </summary>
    internal static class SolutionConstants
    {
        /// <summary>
        /// Message of the check that a constructor parameter is given.
        /// </summary>
        public const string ConstructorParameterNullExceptionMessage = "ConstructorParameterNullExceptionMessage";
    }
}
