namespace Peldevio.ApplicationFramework.Common.Data
{
    public class StructuredTagProxyFactory
    {
        /// <summary>
        /// The name of the static method that creates a proxy from its full path (what generated code calls).
        /// </summary>
        public const string CreateMethodName = nameof(CreateProxy);

        public static StructuredTagProxyFactory Instance { get; private set; }

        static StructuredTagProxyFactory()
        {
            Instance = new StructuredTagProxyFactory();
        }

        public StructuredTagProxy this[string path]
        {
            get { return CreateProxy(path); }
        }

        public static StructuredTagProxy CreateProxy(string fullPath)
        {
            return new StructuredTagProxy { FullName = fullPath };
        }

        public StructuredTagProxy GetProxy(string fullPath)
        {
            return CreateProxy(fullPath);
        }
    }
}
