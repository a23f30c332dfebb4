using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.ComponentModel.Design.Serialization;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Graphics;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Core.Component.Api.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.NavigationControls
{
    /// <summary>
    /// Holds one navigation entry: caption, target screen, optional script data and an icon
    /// resolved from a name or path.
    /// </summary>
    public class NavigationInfo : FrameworkElement, INavigationInfo, ISymbolBase, INotifyPropertyChanged
    {
        #region Fields

        //PURPOSE: Hold information on navigation

        /// <summary>
        /// The DependencyProperty for the IsItemPressed property.
        /// </summary>
        public static readonly DependencyProperty IsItemPressedProperty =
			DependencyProperty.Register("IsItemPressed", typeof(bool), typeof(NavigationInfo));

		private System.Windows.Media.ImageSource m_Image;
		private string m_Text;
		private string m_ScreenName;
		private string m_ImageName;
		private object m_ScriptInfo; // Script Information BT-4297 

		readonly private NotifyPropertyChangedHelperCF NotifyPropertyChangedHelper;

        #endregion

        #region Constructors

        /// <summary>
        /// Static Constructor
        /// </summary>
        static NavigationInfo()
		{
		}

        /// <summary>
        /// Initialize a new instance of the <see cref="NavigationInfo" /> class
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public NavigationInfo()
		{
            // Written through the dependency property so the value holds a local value from
            // construction.
            IsItemPressed = false;
			this.NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
		}

        /// <summary>
        /// Initialize a new instance of the <see cref="NavigationInfo" /> class
        /// </summary>
        /// <param name="text">text of button</param>
        /// <param name="screenName">path to screen</param>
        /// <param name="imageName">path to image to use</param>
        ///  <param name="scriptInfo">Script Information BT-4297</param>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public NavigationInfo(string text, string screenName, string imageName, object scriptInfo)
			: this()
		{
			m_Text = text;
			m_ScreenName = screenName;
            // Goes through the property setter so the icon is loaded at construction.
            this.ImageName = imageName;

			// Script Information BT-4297
			m_ScriptInfo = scriptInfo;
		}

        /// <summary>
        /// Gets or sets the ScriptInfo. BT-4297 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual object ScriptInfo
		{
			get
			{
				return m_ScriptInfo;
			}
			set
			{
				m_ScriptInfo = value;
				this.NotifyPropertyChangedHelper.FirePropertyChanged("ScriptInfo");
			}
		}

        /// <summary>
        /// Gets or sets the IsItemPressed.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected virtual bool IsItemPressed
        {
            get
            {
                return (bool)GetValue(IsItemPressedProperty);
            }
            set
            {
                SetValue(IsItemPressedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Image.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public virtual System.Windows.Media.ImageSource Image
		{
			get
			{
				return m_Image;
			}
			set
			{
				// Same reference returns early, so no change notice is raised.
				if (m_Image == value)
					return;

				m_Image = value;
				this.NotifyPropertyChangedHelper.FirePropertyChanged("Image");
			}
		}

        /// <summary>
        /// Gets or sets the ImageName.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string ImageName
		{
			get
			{
				return m_ImageName;
			}
			set
			{
				// Null or empty clears both the name and the icon.
				if (string.IsNullOrEmpty(value))
				{
					m_ImageName = null;
					Image = null;
					return;
				}
				else
				{
					//Load image
					var imageFx = LoadImage(value);
					// A name whose image fails to load is dropped: the previous name and icon
					// stay, yet ImageName change is still raised.
					if(imageFx != null)
					{
						m_ImageName = value;
						Image = imageFx;
					}
				}
				this.NotifyPropertyChangedHelper.FirePropertyChanged("ImageName");
			}
		}

        /// <summary>
        /// Gets or sets the ScreenName.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string ScreenName
		{
			get
			{
				return m_ScreenName;
			}
			set
			{
				m_ScreenName = value;
				this.NotifyPropertyChangedHelper.FirePropertyChanged("ScreenName");
			}
		}
        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Always)]
        public virtual string Text
		{
			get
			{
				return m_Text;
			}
			set
			{
				m_Text = value;
				this.NotifyPropertyChangedHelper.FirePropertyChanged("Text");
			}
		}

		/// <summary>
		/// Load image from path using BitmapHelper
		/// </summary>
		/// <param name="path">Image path</param>
		/// <returns>ImageFx</returns>
		private BitmapSource LoadImage(string path)
		{
			// A path without an extension is treated as a symbol name and resolved by the symbol
			// service when one is registered; otherwise it is read as a file path.
			if (string.IsNullOrEmpty(path))
				return null;

			BitmapSource image = null;

			try
			{
				//Load from symbol path if availble
				if (string.IsNullOrEmpty(Path.GetExtension(path)))
				{
					var symbolService = ServiceContainerCF.GetServiceSafe<ISymbolService>();
					if (symbolService != null)
					{
						return symbolService.GetSymbolFx(path, true);
					}
				}

				//Load from full path
				var helper = new BitmapHelper();
				// Any load failure is swallowed and null returned, so a bad path never throws from
				// the ImageName setter.
				return helper.CreateBitmapSource(path);
			}
			catch(Exception)
			{
			}

			return image;
		}

		#region INavigationInfo implementation

		///<inheritdoc/>
		object INavigationInfo.ScriptInfo
		{
			get
			{
				return ScriptInfo;
			}
			set
			{
				ScriptInfo = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the element is pressed.
		/// </summary>
		bool INavigationInfo.IsItemPressed
        {
            get
            {
                return IsItemPressed;
            }
            set
            {
                IsItemPressed = value;
            }
        }

		///<inheritdoc/>
		System.Windows.Media.ImageSource INavigationInfo.Image
		{
			get
			{
				return Image;
			}
			set
			{
				Image = value;
			}
		}

		///<inheritdoc/>
		string INavigationInfo.ImageName
		{
			get
			{
				return ImageName;
			}
			set
			{
				ImageName = value;
			}
		}

		///<inheritdoc/>
		string INavigationInfo.ScreenName
		{
			get
			{
				return ScreenName;
			}
			set
			{
				ScreenName = value;
			}
		}

		///<inheritdoc/>
		string INavigationInfo.Text
		{
			get
			{
				return Text;
			}
			set
			{
				Text = value;
			}
		}

		///<inheritdoc/>
		string ISymbolBase.SymbolName
		{
			get { return ImageName; }
			// Setting the symbol name through this interface has no effect; ImageName is the only
			// way to change it.
			set { }
		}

		///<inheritdoc/>
		double ISymbolBase.SymbolHeight
		{
			// Returns zero when no image is loaded, as Image is null then.
			get { return this.Image != null ? this.Image.Height : 0; }
		}

		///<inheritdoc/>
		double ISymbolBase.SymbolWidth
		{
			get { return this.Image != null ? this.Image.Width : 0; }
		}

		///<inheritdoc/>
		ImageAlignment ISymbolBase.ImageAlignment
		{
			get { return ImageAlignment.TopLeft; }
			set { }
		}

		///<inheritdoc/>
		bool ISymbolBase.SymbolTransparent
		{
			get { return false; }
			set { }
		}
		#endregion

		#region INotifyPropertyChanged Implementation

		/// <summary>
		/// Subscriptions are forwarded to the helper, which raises the change notices fired by the
		/// setters.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                this.NotifyPropertyChangedHelper.PropertyChanged += value;
            }
            remove
            {
                this.NotifyPropertyChangedHelper.PropertyChanged -= value;
            }
        }
        #endregion

        #endregion
    }
}
