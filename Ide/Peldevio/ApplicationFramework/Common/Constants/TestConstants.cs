namespace Peldevio.ApplicationFramework.Common.Constants
{
    /// <summary>
    /// Names that tell a run under the unit test process apart.
    /// </summary>
    public static class TestConstants
    {
        /// <summary>
        /// Looked for in the command line: a message box shown under the unit test process sets its texts instead of raising Shown.
        /// </summary>
        public const string UnitTestProccessName = "UnitTestProccessName";
    }
}
