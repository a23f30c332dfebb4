namespace Peldevio.ApplicationFramework.Common.MessageFilter
{
    /// <summary>
    /// This class stores informations come from WNDPROCA implement.
    /// </summary>
    public class FilterMessage
    {
        #region Fields
        /// <summary>
        /// <see cref="FilterMessage.Handle"/> Stores the Message handle.
        /// </summary>
        nint _Handle;

        /// <summary>
        /// <see cref="FilterMessage.Message"/> Stores the Message.
        /// </summary>
        int _Message;

        /// <summary>
        /// <see cref="FilterMessage.WParam"/> Stores the WParam.
        /// </summary>
        nint _WParam;

        /// <summary>
        /// <see cref="FilterMessage.LParam"/> Stores the LParam.
        /// </summary>
        nint _LParam;

        #endregion 

        #region Properties
        /// <summary>
        /// <see cref="_Handle"/> Get or set this.
        /// </summary>
        public nint Handle
        {
            get
            {
                return _Handle;
            }
            set
            {
                _Handle = value;
            }
        }

        /// <summary>
        /// <see cref="_Message"/> Get or set this.
        /// </summary>
        public int Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
            }
        }

        /// <summary>
        /// <see cref="_WParam"/> Get or set this.
        /// </summary>
        public nint WParam
        {
            get
            {
                return _WParam;
            }
            set
            {
                _WParam = value;
            }
        }

        /// <summary>
        /// <see cref="_LParam"/> Get or set this.
        /// </summary>
        public nint LParam
        {
            get
            {
                return _LParam;
            }
            set
            {
                _LParam = value;
            }
        }

        #endregion Properties

        /// <summary>
        /// The constructor assigns through the properties, so any check later added to a setter
        /// also applies here.
        /// </summary>
        public FilterMessage(nint handle, int message, nint wParam, nint lParam)
        {
            // Handle is the target window; it is stored as given, with no check that it is
            // non-zero or still valid.
            Handle = handle;
            // Message is the raw window message id and is not checked against any known range.
            Message = message;
            // WParam and LParam are kept as raw pointer-sized values; their meaning depends on
            // Message, e.g. WParam is the virtual key code for key messages.
            WParam = wParam;
            // Nothing here copies or frees what LParam may point to, so the caller keeps ownership
            // of any memory it refers to.
            LParam = lParam;
        }
    }
}
