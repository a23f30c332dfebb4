namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Messages of the argument checks of the project manager's tools and services.
    /// </summary>
    internal static class AssertionMessages
    {
        /// <summary>A service handed to a constructor is missing.</summary>
        public const string ServiceNotNull = "The service must not be null.";

        /// <summary>An argument needed to create the instance is missing.</summary>
        public const string CreateAssertion = "The argument needed to create the instance must not be null.";
    }
}
