using Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance;
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    /// <summary>
    /// Helper logic for <see cref="Symbol" /> or any object that implements <see cref="ITextItem" />.
    /// </summary>
    public class TextHelper
    {
        #region Fields

        /// <summary>
        /// Every event is raised with this text item as the sender, not with the helper itself.
        /// </summary>
        private readonly ITextItem textItem;

        private IAppearanceAdapter appearanceAdapter;

        #endregion // Fields

        #region Constructor methods

        /// <summary>
        /// Initializes a new instance of the <see cref="TextHelper" /> class.
        /// </summary>
        /// <param name="textItem">The associated <see cref="ITextItem" />.</param>
        public TextHelper(ITextItem textItem)
        {
            this.textItem = textItem;
        }
        #endregion // Constructor methods

        #region Events

        /// <summary>
        /// Raised when the font changes.
        /// </summary>
        public event EventHandler FontChanged;

        /// <summary>
        /// Occurs when the text alignment is changed.
        /// </summary>
        public event EventHandler AlignChanged;

        /// <summary>
        /// Occurs when the wrapping mode is changed.
        /// </summary>
        public event EventHandler WordWrapChanged;

        /// <summary>
        /// Occurs when the text is single line or multi-line.
        /// </summary>
        public event EventHandler MultiLineChanged;

        /// <summary>
        /// Raised when the text changes.
        /// </summary>
        public event EventHandler TextChanged;

        #endregion // Events

        #region Public Properties

        /// <summary>
        /// Gets the font info for this text item.
        /// </summary>
        public IFontInfo FontInfo
        {
            // The adapter is created on first access, so reading or setting the font info is what
            // triggers the adapter lookup.
            get { return AppearanceAdapter.DefaultFontInfo; }

            set { AppearanceAdapter.DefaultFontInfo = value; }
        }

        #endregion // Public Properties

        #region Public Methods

        /// <summary>
        /// Fires an event when the font changes.
        /// </summary>
        public void FireFontChanged()
        {
            // Handlers are optional, so nothing is raised when no one is subscribed.
            if (FontChanged != null)
            {
                FontChanged(textItem, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires an event when the text alignment is changed.
        /// </summary>
        public void FireAlignChanged()
        {
            if (AlignChanged != null)
            {
                AlignChanged(textItem, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires an event when the text wrapping mode is changed.
        /// </summary>
        public void FireWordWrapChanged()
        {
            if (WordWrapChanged != null)
            {
                WordWrapChanged(textItem, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires an event when the text changes from and to multi-line.
        /// </summary>
        public void FireMultiLineChanged()
        {
            if (MultiLineChanged != null)
            {
                MultiLineChanged(textItem, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires an event when the value changes.
        /// </summary>
        public void FireTextChanged()
        {
            if (TextChanged != null)
            {
                TextChanged(textItem, EventArgs.Empty);
            }
        }

        #endregion // Public Methods

        #region Private Properties

        private IAppearanceAdapter AppearanceAdapter
        {
            get
            {
                if (appearanceAdapter == null)
                {
                    // The adapter is looked up once and cached. If the service returns null, it is
                    // looked up again on the next access.
                    appearanceAdapter = AppearanceAdapterService.GetAdapter(textItem);
                }

                return appearanceAdapter;
            }
        }

        #endregion // Private Properties
    }
}
