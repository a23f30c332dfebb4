namespace Peldevio.ApplicationFramework.Common.Runtime
{
    /// <summary>
    /// The environment the runtime runs in (see <see cref="GlobalsBase.Environment"/>).
    /// </summary>
    public class RuntimeEnvironment
    {
        public RuntimeEnvironment()
        {
            Application = new ApplicationEnvironment();
        }

        /// <summary>
        /// The folders of the running project.
        /// </summary>
        public ApplicationEnvironment Application { get; }
    }
}
