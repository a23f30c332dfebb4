/*
 * A WPF control that serves as a configurable web browser object. It keeps its page address, home
 * address, predefined address list and toolbar visibility flags as properties. Address and home
 * address are normalized through UrlValidator before they are stored. When the template is
 * applied, four toolbar buttons get icons loaded from embedded resources, and in design mode the
 * browser area is replaced by a placeholder. Change notifications go through one
 * NotifyPropertyChangedHelperCF, which also backs the INotifyPropertyChanged event, and the
 * explicit interface members forward to the public properties.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Media;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Lifecycle;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Variations;
using Core.Controls.Api.Visualization;

namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
	/// <summary>
	/// The Mapped attributes pair members of this control with names on WebBrowserControlCF, for
	/// example Visibility with Visible and IsBackAvailable with ShowBackButton. The other
	/// attributes register the control's help entry, script adapter, designer helper, ribbon
	/// context and default size.
	/// </summary>
	[HelpID("objects.html#web-browser-object")]
	[ScriptAdapter(typeof(WebBrowserControlAdapter))]
	[ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.WebBrowserControlDesigner, ControlsIde")]
	[DefaultProperty("Address")]
	[TemplatePart(Name = "PART_WebBrowser_Container", Type = typeof(DockPanel))]
	[ControlMetadata(typeof(WebBrowserControl), DefaultWidth = 470.0, DefaultHeight = 300.0, DisplayName = "WebBrowserObject", FontIconUniCodeCharacter = "\uf45e", GroupName = "ObjectsGalleryGroupNameMediaControls")]
	[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.Media.WebBrowserSettingsViewModel, ControlsIde")]
	[RibbonDefaultContext("General")]
	[NonRotatable]
	[SupportsSaveVariation(false)]
	[MappedCFType(typeof(WebBrowserControlCF))]
	[MappedCFProperty("Visibility", "Visible")]
	[MappedCFEvent("MouseUp", "MouseUp", null)]
	[MappedCFEvent("MouseDown", "MouseDown", null)]
	[MappedCFEvent("MouseLeave", "MouseLeave", null)]
	[MappedCFEvent("MouseEnter", "MouseEnter", null)]
	public class WebBrowserControl : Control, INotifyPropertyChanged, IWebBrowserControl, IDisposable, IFontInitialInfo, IHibernation, IWebBrowserControlInternal
	{
		/// <summary>
		/// Logger for this type, assigned in the static constructor.
		/// </summary>
		private static readonly ILog Log;

		/// <summary>
		/// Registered with an empty-string default and two-way binding by default; it holds the
		/// address after UrlValidator correction.
		/// </summary>
		public static readonly DependencyProperty AddressProperty;
		/// <summary>
		/// Holds the shortened form of the address produced by UrlValidator.GetLocalFileShortPath,
		/// kept separate from the stored Address.
		/// </summary>
		public static readonly DependencyProperty DisplayAddressProperty;
		/// <summary>
		/// The four Activated properties default to false and are registered with the change
		/// callbacks further down.
		/// </summary>
		public static readonly DependencyProperty IsGoActivatedProperty;
		public static readonly DependencyProperty IsHomeActivatedProperty;
		public static readonly DependencyProperty IsBackActivatedProperty;
		public static readonly DependencyProperty IsForwardActivatedProperty;
		/// <summary>
		/// These two properties are shared with MediaPlayer through AddOwner, so they keep
		/// MediaPlayer's property identity while taking this control's own metadata.
		/// </summary>
		public static readonly DependencyProperty UseProjectFilesAsSourceProperty;
		public static readonly DependencyProperty UseExternalCFcardAsSourceProperty;
		public static readonly DependencyProperty UseBorderProperty;

		private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;
		/// <summary>
		/// The field initializer bypasses the HomeAddress setter, so this default is returned as
		/// written until a value is assigned and corrected.
		/// </summary>
		private string m_HomeAddress = "Help/Content/Main/Intro_webpage.htm";
		private bool m_IsBackAvailable;
		private bool m_IsForwardAvailable;
		private bool m_IsHomeAvailable;
		private bool m_IsGoAvailable;
		private bool m_IsAddressAvailable;
		private bool m_IsAddressReadOnly;
		/// <summary>
		/// Starts as an empty list, so PredefinedAddresses is never null unless null is assigned.
		/// </summary>
		private UrlList m_PredefinedAddresses = new UrlList();
		private WebBrowserPopUpLinkBehavior m_PopUpLinkBehavior = WebBrowserPopUpLinkBehavior.Default;
		/// <summary>
		/// Downloads are blocked unless BlockDownload is set to false.
		/// </summary>
		private bool m_BlockDownload = true;
		/// <summary>
		/// The initial font and size are only read and written through IFontInitialInfo.
		/// </summary>
		private FontFamily m_InitialFont;
		private double m_InitialFontSize;

		[MappedCFEvent("Navigating")]
		public event EventHandler<NavigatingEventArgs> Navigating;

		[MappedCFEvent("Navigated")]
		public event EventHandler<NavigatedEventArgs> Navigated;

		/// <summary>
		/// Runs once per type, before any instance exists, so every dependency property is
		/// registered before a constructor or setter uses it.
		/// </summary>
		static WebBrowserControl()
		{
			Log = LogManager.GetLogger(typeof(WebBrowserControl));
			// Overriding the default style key makes WPF look up the style keyed by this type,
			// which supplies the template with the PART_ elements used in OnApplyTemplate.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WebBrowserControl), new FrameworkPropertyMetadata(typeof(WebBrowserControl)));

			FrameworkPropertyMetadata metaData = new FrameworkPropertyMetadata(string.Empty);
			metaData.BindsTwoWayByDefault = true;
			WebBrowserControl.AddressProperty = DependencyProperty.Register("Address", typeof(string), typeof(WebBrowserControl), metaData);

			FrameworkPropertyMetadata metaData2 = new FrameworkPropertyMetadata(string.Empty);
			WebBrowserControl.DisplayAddressProperty = DependencyProperty.Register("DisplayAddress", typeof(string), typeof(WebBrowserControl), metaData2);

			FrameworkPropertyMetadata metaData3 = new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsGoActivatedChanged));
			WebBrowserControl.IsGoActivatedProperty = DependencyProperty.Register("IsGoActivated", typeof(bool), typeof(WebBrowserControl), metaData3);

			FrameworkPropertyMetadata metaData4 = new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsHomeActivatedChanged));
			WebBrowserControl.IsHomeActivatedProperty = DependencyProperty.Register("IsHomeActivated", typeof(bool), typeof(WebBrowserControl), metaData4);

			FrameworkPropertyMetadata metaData5 = new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsBackActivatedChanged));
			WebBrowserControl.IsBackActivatedProperty = DependencyProperty.Register("IsBackActivated", typeof(bool), typeof(WebBrowserControl), metaData5);

			FrameworkPropertyMetadata metaData6 = new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsForwardActivatedChanged));
			WebBrowserControl.IsForwardActivatedProperty = DependencyProperty.Register("IsForwardActivated", typeof(bool), typeof(WebBrowserControl), metaData6);

			FrameworkPropertyMetadata metaData7 = new FrameworkPropertyMetadata(true);
			// This control's owner metadata sets the default to true.
			WebBrowserControl.UseProjectFilesAsSourceProperty = Media.MediaPlayer.UseProjectFilesAsSourceProperty.AddOwner(typeof(WebBrowserControl), metaData7);

			// MediaPlayer's coerce callback is reused, so values assigned here pass through the
			// same coercion rule as on a media player.
			FrameworkPropertyMetadata metaData8 = new FrameworkPropertyMetadata(false, null, new CoerceValueCallback(Media.MediaPlayer.OnCoerceUseExternalCFcardAsSource));
			WebBrowserControl.UseExternalCFcardAsSourceProperty = Media.MediaPlayer.UseExternalCFcardAsSourceProperty.AddOwner(typeof(WebBrowserControl), metaData8);

			FrameworkPropertyMetadata metaData9 = new FrameworkPropertyMetadata(true);
			WebBrowserControl.UseBorderProperty = DependencyProperty.Register("UseBorder", typeof(bool), typeof(WebBrowserControl), metaData9);
		}

		/// <summary>
		/// The helper must be created first, because every setter below calls it; a setter run
		/// before this line would throw a NullReferenceException. The availability setters have no
		/// equality check, so each of these assignments fires a change notification even though the
		/// fields already hold false.
		/// </summary>
		public WebBrowserControl()
		{
			this.m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
			this.IsAddressAvailable = false;
			this.IsGoAvailable = false;
			this.IsHomeAvailable = false;
			this.IsBackAvailable = false;
			this.IsForwardAvailable = false;
			this.IsAddressReadOnly = false;
			this.UseBorder = true;
		}

		/// <summary>
		/// Called by the explicit IDisposable.Dispose; the body holds no cleanup steps.
		/// </summary>
		protected void Dispose()
		{
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// If the template has no DockPanel container part, the method returns before any
			// button is set up, so none of the icons are loaded.
			DockPanel dockPanel = base.GetTemplateChild("PART_WebBrowser_Container") as DockPanel;
			if (dockPanel == null)
			{
				return;
			}
			string backButtonName = "PART_Button_Back";
			// The icon path is joined onto the resource prefix in LoadImage; for the back button
			// the full name is "Images.Controls.Media.Buttons.WebBrowser/BackIcon.png".
			string backIconPath = $"WebBrowser/{"BackIcon.png"}";
			this.InitializeButton(backButtonName, "PART_Image_Back", backIconPath);
			string nextButtonName = "PART_Button_Next";
			string nextIconPath = $"WebBrowser/{"NextIcon.png"}";
			this.InitializeButton(nextButtonName, "PART_Image_Next", nextIconPath);
			string homeButtonName = "PART_Button_Home";
			string homeIconPath = $"WebBrowser/{"HomeIcon.png"}";
			this.InitializeButton(homeButtonName, "PART_Image_Home", homeIconPath);
			string goButtonName = "PART_Button_Go";
			string goIconPath = $"WebBrowser/{"GoIcon.png"}";
			this.InitializeButton(goButtonName, "PART_Image_Go", goIconPath);
			int num;
			// num is 0 in design mode and 1 at run time; only the value 0 swaps the content.
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				// In the designer, the template's browser content is removed and replaced by a
				// WebPageDesignContent placeholder. At run time the container keeps whatever the
				// template put there.
				dockPanel.Children.Clear();
				dockPanel.Children.Add(new WebPageDesignContent());
			}
		}

		/// <summary>
		/// The template must supply both named parts with these types; the as-casts are
		/// dereferenced without a null check. Each button gets a transparent background and no
		/// border, so only the icon shows.
		/// </summary>
		private void InitializeButton(string buttonName, string imageName, string resourceName)
		{
			Button button = base.GetTemplateChild(buttonName) as Button;
			button.Background = Brushes.Transparent;
			button.BorderThickness = new Thickness(0.0);
			Image image = base.GetTemplateChild(imageName) as Image;
			image.Source = this.LoadImage(resourceName);
			// The icon is inset 10 units left and right and 11 units top and bottom inside its
			// button.
			image.Margin = new Thickness(10.0, 11.0, 10.0, 11.0);
		}

		private BitmapSource LoadImage(string resourceName)
		{
			// The resource is looked up in the assembly that contains WebBrowserControlCF, under a
			// fixed prefix followed by the given resource name.
			Stream manifestResourceStream = typeof(WebBrowserControlCF).Assembly.GetManifestResourceStream($"{"Images.Controls.Media.Buttons."}{resourceName}");
			BitmapSource result;
			try
			{
				result = BitmapFrame.Create(manifestResourceStream);
			}
			finally
			{
				// The finally block disposes the stream whether BitmapFrame.Create succeeds or
				// throws. When the resource name is not found, GetManifestResourceStream returns
				// null, and this check keeps the finally block from dereferencing it.
				int num;
				if (manifestResourceStream != null)
				{
					num = 0;
				}
				else
				{
					num = 1;
				}
				if (num == 0)
				{
					manifestResourceStream.Dispose();
				}
			}
			return result;
		}

		[DisplayName("Property_Address")]
		public string Address
		{
			get
			{
				return (string)base.GetValue(WebBrowserControl.AddressProperty);
			}
			set
			{
				// The raw value is corrected using the current UseProjectFilesAsSource and
				// UseExternalCFcardAsSource values, so those flags must be set before the address.
				// DisplayAddress is refreshed before the equality test, so it updates even when
				// the stored Address stays the same. Two-way bindings write AddressProperty
				// through SetValue and do not pass through this setter.
				string displayAddress = UrlValidator.CheckAndCorrectUrl(value, this.UseProjectFilesAsSource, this.UseExternalCFcardAsSource);
				this.DisplayAddress = displayAddress;
				int num;
				// Only a corrected value that differs under culture-invariant comparison is
				// stored, and only then is the Address notification raised; assigning the same
				// address again does nothing further.
				if (!string.Equals(displayAddress, this.Address, StringComparison.InvariantCulture))
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
				if (num == 0)
				{
					return;
				}
				base.SetValue(WebBrowserControl.AddressProperty, displayAddress);
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("Address");
			}
		}

		[Browsable(false)]
		public string DisplayAddress
		{
			get
			{
				return (string)base.GetValue(WebBrowserControl.DisplayAddressProperty);
			}
			set
			{
				// The incoming value is shortened first, and the comparison is made against the
				// shortened current value using ordinal comparison, unlike the invariant-culture
				// comparison in Address.
				string localFileShortPath = UrlValidator.GetLocalFileShortPath(value);
				int num;
				if (!string.Equals(localFileShortPath, this.DisplayAddress, StringComparison.Ordinal))
				{
					num = 1;
				}
				else
				{
					num = 0;
				}
				if (num == 0)
				{
					return;
				}
				base.SetValue(WebBrowserControl.DisplayAddressProperty, localFileShortPath);
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("DisplayAddress");
			}
		}

		[DisplayName("Property_HomeAddress")]
		public string HomeAddress
		{
			get
			{
				return this.m_HomeAddress;
			}
			set
			{
				// The same correction rules as Address are applied. The result goes into a plain
				// field, and notification goes through the virtual FirePropertyChanged instead of
				// calling the helper directly.
				string correctedAddress = UrlValidator.CheckAndCorrectUrl(value, this.UseProjectFilesAsSource, this.UseExternalCFcardAsSource);
				int num;
				if (!(this.m_HomeAddress != correctedAddress))
				{
					num = 0;
				}
				else
				{
					num = 1;
				}
				if (num == 0)
				{
					return;
				}
				this.m_HomeAddress = correctedAddress;
				this.FirePropertyChanged("HomeAddress");
			}
		}

		[Browsable(false)]
		public bool IsGoActivated
		{
			get
			{
				// The four Activated properties are thin wrappers over their dependency
				// properties, with no correction and no helper notification.
				return (bool)base.GetValue(WebBrowserControl.IsGoActivatedProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.IsGoActivatedProperty, value);
			}
		}

		[Browsable(false)]
		public bool IsHomeActivated
		{
			get
			{
				return (bool)base.GetValue(WebBrowserControl.IsHomeActivatedProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.IsHomeActivatedProperty, value);
			}
		}

		[Browsable(false)]
		public bool IsBackActivated
		{
			get
			{
				return (bool)base.GetValue(WebBrowserControl.IsBackActivatedProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.IsBackActivatedProperty, value);
			}
		}

		[Browsable(false)]
		public bool IsForwardActivated
		{
			get
			{
				return (bool)base.GetValue(WebBrowserControl.IsForwardActivatedProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.IsForwardActivatedProperty, value);
			}
		}

		/// <summary>
		/// DefaultValue(true) matches the registered metadata default, so the property grid treats
		/// true as the unmodified value.
		/// </summary>
		[Category("PropertyCategory_Appearance")]
		[Browsable(true)]
		[DefaultValue(true)]
		public bool UseBorder
		{
			get
			{
				return (bool)base.GetValue(WebBrowserControl.UseBorderProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.UseBorderProperty, value);
			}
		}

		[DisplayName("Property_PredefinedAddresses")]
		[PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.WebBrowserPredefinedAddressesEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public UrlList PredefinedAddresses
		{
			get
			{
				return this.m_PredefinedAddresses;
			}
			set
			{
				// This is a reference comparison, so assigning the same list instance raises no
				// notification, and neither do changes made inside the list.
				if (value == this.m_PredefinedAddresses)
				{
					return;
				}
				this.m_PredefinedAddresses = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("PredefinedAddresses");
			}
		}

		[DisplayName("Property_IsAddressReadOnly")]
		[MappedCFProperty("AddressReadOnly")]
		public bool IsAddressReadOnly
		{
			get
			{
				return this.m_IsAddressReadOnly;
			}
			set
			{
				// A notification is raised only when the flag actually changes.
				if (value == this.m_IsAddressReadOnly)
				{
					return;
				}
				this.m_IsAddressReadOnly = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("IsAddressReadOnly");
			}
		}

		[Browsable(false)]
		[DisplayName("Property_PopUpLinkBehavior")]
		[MappedCFProperty("PopUpLinkBehavior")]
		public WebBrowserPopUpLinkBehavior PopUpLinkBehavior
		{
			get
			{
				return this.m_PopUpLinkBehavior;
			}
			set
			{
				// Storing the value and raising the notification are both delegated to the helper,
				// with the field passed by reference.
				this.m_NotifyPropertyChangedHelper.SetAndFirePropertyChanged<WebBrowserPopUpLinkBehavior>("PopUpLinkBehavior", ref this.m_PopUpLinkBehavior, value);
			}
		}

		[DisplayName("Property_BlockDownload")]
		[MappedCFProperty("BlockDownload")]
		[Browsable(false)]
		public bool BlockDownload
		{
			get
			{
				return this.m_BlockDownload;
			}
			set
			{
				this.m_NotifyPropertyChangedHelper.SetAndFirePropertyChanged<bool>("BlockDownload", ref this.m_BlockDownload, value);
			}
		}

		[Browsable(false)]
		public bool UseProjectFilesAsSource
		{
			get
			{
				return (bool)base.GetValue(WebBrowserControl.UseProjectFilesAsSourceProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.UseProjectFilesAsSourceProperty, value);
			}
		}

		[Browsable(false)]
		public bool UseExternalCFcardAsSource
		{
			get
			{
				return (bool)base.GetValue(WebBrowserControl.UseExternalCFcardAsSourceProperty);
			}
			set
			{
				base.SetValue(WebBrowserControl.UseExternalCFcardAsSourceProperty, value);
			}
		}

		/// <summary>
		/// This redeclares Foreground so that Browsable(false) hides it from the property grid,
		/// while reads and writes still go to Control.Foreground.
		/// </summary>
		[Browsable(false)]
		public new virtual Brush Foreground
		{
			get
			{
				return base.Foreground;
			}
			set
			{
				base.Foreground = value;
			}
		}

		/// <summary>
		/// The four Activated change callbacks have empty bodies, so a change triggers nothing
		/// beyond the dependency property system's own notification.
		/// </summary>
		private static void OnIsGoActivatedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
		}

		private static void OnIsHomeActivatedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
		}

		private static void OnIsBackActivatedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
		}

		private static void OnIsForwardActivatedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
		}

		[MappedCFProperty("ShowBackButton")]
		[DisplayName("Property_IsBackAvailable")]
		public bool IsBackAvailable
		{
			get
			{
				return this.m_IsBackAvailable;
			}
			// None of the five availability setters compares values, so every assignment raises a
			// notification, even when the value is unchanged.
			set
			{
				this.m_IsBackAvailable = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("IsBackAvailable");
			}
		}

		[MappedCFProperty("ShowNextButton")]
		[DisplayName("Property_IsForwardAvailable")]
		public bool IsForwardAvailable
		{
			get
			{
				return this.m_IsForwardAvailable;
			}
			set
			{
				this.m_IsForwardAvailable = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("IsForwardAvailable");
			}
		}

		[DisplayName("Property_IsHomeAvailable")]
		[MappedCFProperty("ShowHomeButton")]
		public bool IsHomeAvailable
		{
			get
			{
				return this.m_IsHomeAvailable;
			}
			set
			{
				this.m_IsHomeAvailable = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("IsHomeAvailable");
			}
		}

		[MappedCFProperty("ShowGoButton")]
		[DisplayName("Property_IsGoAvailable")]
		public bool IsGoAvailable
		{
			get
			{
				return this.m_IsGoAvailable;
			}
			set
			{
				this.m_IsGoAvailable = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("IsGoAvailable");
			}
		}

		[MappedCFProperty("ShowAddressField")]
		[DisplayName("Property_IsAddressAvailable")]
		public bool IsAddressAvailable
		{
			get
			{
				return this.m_IsAddressAvailable;
			}
			set
			{
				this.m_IsAddressAvailable = value;
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("IsAddressAvailable");
			}
		}

		/// <summary>
		/// This passes the control itself as the sender. Because the method is virtual, derived
		/// classes can intercept notifications; within this class only HomeAddress routes through
		/// it. The null check guards against calls made before the constructor has created the
		/// helper.
		/// </summary>
		protected virtual void FirePropertyChanged(string property)
		{
			int num;
			if (this.m_NotifyPropertyChangedHelper != null)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			if (num == 0)
			{
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged(this, property);
			}
		}

		/// <summary>
		/// The two hibernation handlers are reached through the explicit IHibernation members and
		/// have empty bodies.
		/// </summary>
		private void OnHibernationDeactivated()
		{
		}

		private void OnHibernationActivated()
		{
		}

		/// <summary>
		/// Subscriptions are stored on the helper, so notifications the helper raises reach
		/// INotifyPropertyChanged subscribers. This relies on the helper existing, which the
		/// constructor ensures.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				this.m_NotifyPropertyChangedHelper.PropertyChanged += value;
			}
			remove
			{
				this.m_NotifyPropertyChangedHelper.PropertyChanged -= value;
			}
		}

		/// <summary>
		/// The IWebBrowserControl members forward to the public properties, so interface callers
		/// get the same URL correction and notifications as direct callers.
		/// </summary>
		string IWebBrowserControl.Address
		{
			get
			{
				return this.Address;
			}
			set
			{
				this.Address = value;
			}
		}

		string IWebBrowserControl.HomeAddress
		{
			get
			{
				return this.HomeAddress;
			}
			set
			{
				this.HomeAddress = value;
			}
		}

		bool IWebBrowserControl.IsBackAvailable
		{
			get
			{
				return this.IsBackAvailable;
			}
			set
			{
				this.IsBackAvailable = value;
			}
		}

		bool IWebBrowserControl.IsForwardAvailable
		{
			get
			{
				return this.IsForwardAvailable;
			}
			set
			{
				this.IsForwardAvailable = value;
			}
		}

		bool IWebBrowserControl.IsHomeAvailable
		{
			get
			{
				return this.IsHomeAvailable;
			}
			set
			{
				this.IsHomeAvailable = value;
			}
		}

		bool IWebBrowserControl.IsGoAvailable
		{
			get
			{
				return this.IsGoAvailable;
			}
			set
			{
				this.IsGoAvailable = value;
			}
		}

		bool IWebBrowserControl.IsAddressAvailable
		{
			get
			{
				return this.IsAddressAvailable;
			}
			set
			{
				this.IsAddressAvailable = value;
			}
		}

		/// <summary>
		/// The interface's IsAddressEditable is backed by the inverse of IsAddressReadOnly, so
		/// callers reach the same flag under either name.
		/// </summary>
		bool IWebBrowserControl.IsAddressEditable
		{
			get
			{
				return !this.IsAddressReadOnly;
			}
			set
			{
				this.IsAddressReadOnly = !value;
			}
		}

		void IHibernation.OnDeactivated()
		{
			this.OnHibernationDeactivated();
		}

		void IHibernation.OnActivated()
		{
			this.OnHibernationActivated();
		}

		/// <summary>
		/// The explicit interface member forwards to the protected Dispose method.
		/// </summary>
		void IDisposable.Dispose()
		{
			this.Dispose();
		}

		/// <summary>
		/// IFontInitialInfo's font and size are plain stored values; nothing in this class applies
		/// them to Foreground or to the control's font.
		/// </summary>
		FontFamily IFontInitialInfo.InitialFont
		{
			get
			{
				return this.m_InitialFont;
			}
			set
			{
				this.m_InitialFont = value;
			}
		}

		double IFontInitialInfo.InitialFontSize
		{
			get
			{
				return this.m_InitialFontSize;
			}
			set
			{
				this.m_InitialFontSize = value;
			}
		}
	}
}
