using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// The nodes of the last OPC UA browse and the full paths registered during it; cleared when a
    /// browse starts.
    /// </summary>
    public class OpcUaTagDescriptors : List<IOpcUaNode>
    {
        private static readonly OpcUaTagDescriptors instance = new OpcUaTagDescriptors();

        private readonly List<string> fullPaths = new List<string>();

        public static OpcUaTagDescriptors GetInstance
        {
            get { return instance; }
        }

        public void Clear<T>()
        {
            Clear();
            fullPaths.Clear();
        }

        /// <summary>Returns the index of the registered path, or -1 for a repeated one when unique.</summary>
        public int AddFullPath(string fullPath, bool unique)
        {
            if (unique && fullPaths.Contains(fullPath))
            {
                return -1;
            }

            fullPaths.Add(fullPath);
            return fullPaths.Count - 1;
        }
    }
}
