using System;
using System.Windows.Media;
using DevComponents.DotNetBar;
using Peldevio.ApplicationFramework.Common.Font;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
    /// <summary>
    /// Peldevio font selector.
    /// </summary>
    public class PeldevioFontComboBoxItem : ComboBoxItem
    {
        #region Fields

        private readonly FontConverterHelper _FontConverter;

        private System.EventHandler _selectedFontChanged;

        private System.Windows.Media.FontFamily _selectedFontFamily;

        #endregion



        #region Constructors


        /// <summary>
        /// Font selector constructor.
        /// </summary>
        public PeldevioFontComboBoxItem()
        {
            _FontConverter = new FontConverterHelper();
            // Puts the DotNetBar item into font mode, so its items carry a FontName.
            FontCombo = true;
            // Any change of selection updates SelectedFontFamily and raises SelectedFontChanged.
            ComboBoxEx.SelectedIndexChanged += this.OnSelectedIndexChanged;
        }
        #endregion

        /// <summary>
        /// Gets selected font.
        /// </summary>
        public System.Windows.Media.FontFamily SelectedFontFamily
        {
            get
            {
                 return _selectedFontFamily;
            }
            private set
            {
                _selectedFontFamily = value;
            }
        }

        public System.Drawing.Font SelectedFont
        {
            get
            {
                // Converted on each read, so it follows the current SelectedFontFamily, which is
                // null until a selection has been made.
                return _FontConverter.ConvertFromWPFFamily(SelectedFontFamily);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Init()
        {
            CanCustomize = false;
            // Has to run after the font combo items exist, because it only removes items and never
            // adds any.
            PopulateFontName();
        }

        /// <summary>
        /// Populates the font name in the item drop down.
        /// </summary>
        private void PopulateFontName()
        {
            // Without the font service the list is left unfiltered.
            var fontService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IFontService>();
            if (fontService == null)
            {
                return;
            }

            // Item = Font name.
            // The popup list menu will show actual available font name.
            DevComponents.Editors.ComboItem[] FontNameItem = new DevComponents.Editors.ComboItem[Items.Count];

            // Copy list of font name item from Items to FontNameItem.
            Items.CopyTo(FontNameItem, 0);

            // Validate, if font is available.
            for (int i = 0; i < FontNameItem.Length; i++)
            {
                if (!fontService.IsValidFont(FontNameItem[i].FontName))
                {
                    // Fonts the service rejects are dropped, so the dropdown lists only usable
                    // fonts.
                    Items.Remove(FontNameItem[i]);
                    continue;
                }
            }
		}

        private void OnSelectedFontChanged()
        {
            try
            {
                if (_selectedFontChanged != null)
                {
                    _selectedFontChanged(this, EventArgs.Empty);
				}
			}
			catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handle index changed event, update font service selected font.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem's text is taken as the font family name.
            SelectedFontFamily = SelectedItem == null ? null : _FontConverter.ConvertToWPFFamily(SelectedItem.ToString());
            OnSelectedFontChanged();
        }

        /// <summary>
        /// Event to notify that the selected font is changed.
        /// </summary>
        public event EventHandler SelectedFontChanged
        {
            add
            {
                _selectedFontChanged += value;
            }
            remove
            {
                _selectedFontChanged -= value;
            }
        }
    }
}
