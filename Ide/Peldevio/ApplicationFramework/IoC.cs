using System.Reflection;

namespace Peldevio.ApplicationFramework
{
    /// <summary>
    /// Where the application's own types stand.
    /// </summary>
    public static class IoC
    {
        /// <summary>The application's assembly: the started program's, else this one.</summary>
        public static Assembly ApplicationAssembly
        {
            get { return Assembly.GetEntryAssembly() ?? typeof(IoC).Assembly; }
        }
    }
}
