namespace Peldevio.ApplicationFramework.Common.Util
{
    /// <summary>
    /// Diagnostic messages of argument checks; format arguments are the bounds checked against.
    /// </summary>
    public static class WCRDiagnosticIdentifiers
    {
        /// <summary>{0}: the bound the value must exceed.</summary>
        public const string SouldBeGreaterThanCheckAtLeast = "Should be greater than {0}.";
    }
}
