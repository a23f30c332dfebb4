namespace Peldevio.ApplicationFramework.Common.Data
{
    public class StructuredTagProxyFactory
    {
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
