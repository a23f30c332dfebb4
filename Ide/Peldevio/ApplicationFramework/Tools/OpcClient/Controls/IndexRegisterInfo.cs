using System;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// Represents an index register of a tag including its name and index.
    /// </summary>
    public class IndexRegisterInfo
    {
        /// <summary>
        /// Both values are set only in a constructor, so an instance does not change after it is
        /// made.
        /// </summary>
        private string m_Name;
        private short m_Index;

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="IndexRegisterInfo"/>.
        /// </summary>
        public IndexRegisterInfo(string name)
        {
            this.Name = name;
            // A register given by name alone always has index zero.
            this.Index = 0;
        }

        /// <summary>
        /// Creates an instance of <see cref="IndexRegisterInfo"/>.
        /// </summary>
        public IndexRegisterInfo(short index)
        {
            this.Index = index;
            // The name is made from the index by the format string.
            this.Name = String.Format(@"Å*#&>*%$!&(têË", index);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the index register.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            // Private setter; the name comes from the constructor or is made from the index.
            private set { m_Name = value; }
        }

        /// <summary>
        /// Gets the index of the index register.
        /// </summary>
        public short Index
        {
            get { return m_Index; }
            private set { m_Index = value; }
        }

        #endregion
    }
}
