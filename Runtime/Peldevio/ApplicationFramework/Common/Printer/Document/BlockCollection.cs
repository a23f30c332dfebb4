using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Common.Printer.Document
{
    /// <summary>
    /// Blocks printed one below the other, in list order.
    /// </summary>
    public class BlockCollection
    {
        private readonly IList<Block> m_blocks = new List<Block>();

        public IList<Block> Blocks
        {
            get { return m_blocks; }
        }
    }
}
