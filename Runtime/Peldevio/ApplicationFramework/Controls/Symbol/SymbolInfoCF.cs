using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Symbol
{
    /// <summary>
    /// Peldevio Symbol Description. <see cref="ISymbolInfoCF"/>
    /// </summary>
    public class SymbolInfoCF : ISymbolInfoCF
    {
        /// <summary>
        /// Element and attribute names of the symbols' information file (one Symbol element per file, Frame elements for animations).
        /// </summary>
        public const string RootTagName = "Symbols";
        public const string SymbolGroup = "Symbol";
        public const string FileNameAttribute = "Name";
        public const string TransparentAttribute = "Transparent";
        public const string WithAttribute = "Width";
        public const string HeightAttribute = "Height";
        public const string FrameGroup = "Frame";
        public const string TimeAttribute = "Time";

        /// <summary>
        /// Holds the shared variable <see cref="Height" />
        /// </summary>
        private int m_Height;

        /// <summary>
        /// Holds the shared variable <see cref="Width" />
        /// </summary>
        private int m_Width;

        /// <summary>
        /// Holds the shared variable <see cref="FileName" />
        /// </summary>
        private string m_FileName;

        /// <summary>
        /// Holds the shared variable <see cref="Transparent" />
        /// </summary>
        private bool m_Transparent;

        #region protected data members

        /// <summary>
        /// Holds the shared variable <see cref="SymbolName" />
        /// </summary>
        private string m_SymbolName;

        #endregion

        /// <summary>
        /// collection of <see cref="ISymbolFrameInfo"/> objects
        /// </summary>
        private readonly IList<ISymbolFrameInfo> m_Frames;

        #region constructor

        /// <summary>
        /// creates the object, should be used only by designer. 
        /// otherwise use <see cref="this(string, string, int, int, bool)"/> constructor.
        /// </summary>
        protected SymbolInfoCF()
        {
            m_Frames = new List<ISymbolFrameInfo>();
        }

        protected SymbolInfoCF(string symbolName, string fileName)
            : this()
        {
            SymbolName = symbolName;
            FileName = fileName;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="symbolName"></param>
        /// <param name="fileName"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="transparent"></param>
        public SymbolInfoCF(string symbolName, string fileName, int width, int height, bool transparent)
            : this(symbolName, fileName)
        {
            Height = height;
            Width = width;
            Transparent = transparent;
        }
        #endregion
        #region Properties


        /// <summary>
        /// gets or sets the height
        /// </summary>
        protected virtual int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }


        /// <summary>
        /// gets or sets the width
        /// </summary>
        protected virtual int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        /// <summary>
        /// gets or sets the file name
        /// </summary>
        protected virtual string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// should the transparency be used 
        /// true = use transparency
        /// false = no transparency
        /// </summary>
        protected virtual bool Transparent
        {
            get { return m_Transparent; }
            set { m_Transparent = value; }
        }

        /// <summary>
        /// the name of the symbol (what appears to the user)
        /// </summary>
        protected virtual string SymbolName
        {
            get { return m_SymbolName; }
            set { m_SymbolName = value; }
        }

        /// <summary>
        /// collection of <see cref="ISymbolFrameInfo"/> objects
        /// </summary>
        protected virtual IList<ISymbolFrameInfo> Frames
        {
            get { return m_Frames; }
        }
        #endregion
        #region ISymbolInfoCF Members

        string ISymbolInfoCF.FileName
        {
            get { return FileName; }
        }

        string ISymbolInfoCF.SymbolName
        {
            get { return SymbolName; }
        }

        int ISymbolInfoCF.Height
        {
            get { return Height; }
        }

        int ISymbolInfoCF.Width
        {
            get { return Width; }
        }

        bool ISymbolInfoCF.Transparent
        {
            get { return Transparent; }
        }

        IList<ISymbolFrameInfo> ISymbolInfoCF.Frames
        {
            get { return Frames; }
        }

        #endregion
    }
}
