using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.Security;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign
{
	/// <summary>
	/// designer for the screen control
	/// </summary>
	[Core.Component.Api.ComponentModel.DesignerMetadata(typeof(Component), typeof(Screen), AllowMultiple = true,
		Deletable = true, Scriptable = true, SupportsHeadless = false, DesignPaneTitle = "LayoutPaneTitleKey"),
	System.ComponentModel.Designer("Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner"),
	Core.Component.Api.ComponentModel.DesignerPresentation("Screens", "ScreenFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Screen_32x32.png",
		"pack://application:,,,/ResourcesIde;component/Images/Designers/ScreenNew_32x32.png", "\uF6E6", null, null, null, null),
	System.ComponentModel.Design.Serialization.DesignerSerializer(
		"Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.ScreenTypeCodeDomSerializer, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
		typeof(System.ComponentModel.Design.Serialization.TypeCodeDomSerializer)),
	Core.Component.Api.Instantiation.DesignerRuntimeInstantiation(false, true, "Screen", null),
	Core.Api.Tools.DependentUpon(typeof(MultiLanguageServer),typeof(MessageLibrary.MessageLibrary),typeof(SecurityManager))]
	public class Screen : DesignerItemBase, IScreenRootComponent, IMultiLanguageCodeProviderSettings
	{
		#region constructor

		/// <summary>
		/// constructor
		/// </summary>
		public Screen() : this(Core.Api.Service.ServiceContainerCF.
			GetServiceLazy<IMultiLanguageServiceIde>())
		{
		}

		/// <summary>
		/// constructor with a parameter
		/// </summary>
		/// <param name="multiLanguageService">TextID multilanguage service that we want to set</param>
		public Screen(ILazy<IMultiLanguageServiceIde> multiLanguageService)
		{

			this.multiLanguageService = multiLanguageService;
			InitializeComponent();

		}
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the root designer of the screen
		/// </summary>
		internal IScreenRootDesigner ScreenRootDesigner
		{
			get { return screenRootDesigner; }
			set { screenRootDesigner = value; }
		}

		/// <summary>
		/// This create a new draw in the designer screen window
		/// </summary>
		internal void CreateScreen()
		{
			if (this.ScreenWindow == null)
			{
				// Requires ScreenRootDesigner to be set first; the setter of ScreenWindow then
				// applies the service provider and name.
				this.ScreenWindow = new ScreenWindow(this.ScreenRootDesigner.DesignerHost);
			}
			else
			{
				// An existing window is kept, not recreated; only its service provider is
				// refreshed, because the root designer's host may have changed since the window
				// was built.
				this.SetServiceProviderOnScreenWindow();
			}

			// Also runs when the window was kept, so its name always follows the current screen
			// name.
			this.UpdateRuntimeScreenWindowName();
		}

		/// <summary>
		/// Provides the components to be handled by PAG
		/// </summary>
		protected override ICollection Items
		{
			get
			{
				// Order is elements, then alias definitions, then alias instances; ToList takes a
				// snapshot, so later changes to these collections do not show in the returned
				// list.
				return ScreenRootDesigner.Elements.OfType<object>().Concat(
					AliasConfiguration.Definitions.Cast<object>()).Concat(AliasConfiguration.Instances.Cast<object>()).ToList();
			}
		}

		/// <summary>
		/// Returns the Screen window
		/// </summary>
		internal IScreenWindow ScreenWindow
		{
			get { return screen; }
			set
			{
				// The previous window is disposed before the new one is stored, so replacing the
				// window never leaves the old one alive; assigning null just disposes it.
				var oldScreenWindow = screen;
				if (oldScreenWindow != null)
				{
					oldScreenWindow.DisposeDisposable();
				}
				screen = value;
				// Order matters: the new window needs the designer host as its service provider
				// and the current name before it is used.
				this.SetServiceProviderOnScreenWindow();
				this.UpdateRuntimeScreenWindowName();
			}
		}

		/// <summary>
		/// Name property of the screen object
		/// </summary>
		public override string Name
		{
			get => base.Name;
		    set
			{
				base.Name = value;
				// Keeps the window name in step on every rename; does nothing while no window
				// exists.
				this.UpdateRuntimeScreenWindowName();
			}
		}

		/// <summary>
		/// Getter and Setter for Alias Configuration field
		/// </summary>
		[PeldevioBrowsable(false),
		PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden),
		ForceProjectSerialization]
		public IAliasConfiguration AliasConfiguration
		{
			get => aliasConfiguration;
		    set { aliasConfiguration = value; }
		}

		IAliasConfiguration IScreenRootComponent.AliasConfiguration
		{
			get { return AliasConfiguration; }
		}

		#endregion

		/// <summary>
		/// Implement IDisposable and service to release garbage collection unmanaged resources
		/// </summary>
		/// <param name="disposing">flag used to indicate destructor to dispose the unmanaged object</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.ScreenWindow != null)
				{
					if (this.ScreenWindow.Canvas != null)
					{
						// Canvas children are disposed before the window is closed and disposed,
						// so each element releases its resources while the window is still open.
						this.ScreenWindow.Canvas.Children.DisposeDisposable();
					}
					this.ScreenWindow.Close();
					this.ScreenWindow.DisposeDisposable();
				}

				if (this.components != null)
				{
					components.Dispose();
				}
			}

			// The base dispose runs in both cases, after this class's managed cleanup.
			base.Dispose(disposing);
		}

		/// <summary>
		/// Applies the selected language and updates the various designers with the texts
		/// </summary>
		protected virtual void ApplyLanguage()
		{
		}

		/// <summary>
		/// Gets the designer objects that need their language bindings to be refreshed
		/// </summary>
		/// <returns>The designer instances that need their language bindings to be refreshed</returns>
		private IEnumerable<string> GetObjectsThatNeedRefreshedBindings()
		{
			var delegateObjects = GetObjectsForDynamicTexts();
			var labelObjects = GetObjectsForTextsWithIds();
			// Union drops duplicates, so a name found by both queries is refreshed only once.
			var objects = delegateObjects.Union(labelObjects);
			return objects;
		}

		/// <summary>
		/// Gets the objects that bind a DelegateText property
		/// </summary>
		/// <returns>The objects that bind a DelegateText property</returns>
		private IEnumerable<string> GetObjectsForDynamicTexts()
		{
			var multilanguageServerIde = this.multiLanguageService.Value;
			// Only active resource items whose DesignerName matches this screen's current Name
			// count, so a rename changes which items match.
			var resourceItems = multilanguageServerIde.ResourceItems.Where(item => item.DesignerName == Name && item.IsActive == true);
			// Names get the field prefix used by generated code; the names from
			// GetObjectsForTextsWithIds are returned without it.
			var objects = resourceItems.Select(p => CodeGenerationHelper.AddFieldPrefix(p.ObjectName));
			return objects;
		}

		/// <summary>
		/// Gets the objects that has an ISupportStringIntervals object placed on a control
		/// </summary>
		/// <returns>The objects that has an ISupportStringIntervals object placed on a control</returns>
		private IEnumerable<string> GetObjectsForTextsWithIds()
		{
		    var multilanguageServerIde = this.multiLanguageService.Value;
		    var isMultiLanguageEnabled = multilanguageServerIde.IsTextIDEnabled();
			// With TextID disabled, no element is listed for refresh by interval texts.
			if (!isMultiLanguageEnabled)
			{
				return System.Linq.Enumerable.Empty<string>();
			}

			// Only elements implementing ISupportStringIntervals with at least one interval are
			// kept; the cast to FrameworkElement gives null for any other type, and reading Name
			// on it would then throw.
			var activeObjects = from element in this.ScreenRootDesigner.Elements
								where element is ISupportStringIntervals
								&& HasIntervals(element)
								select element as System.Windows.FrameworkElement;

			// The query is deferred, so Elements is read when the caller enumerates, not when this
			// method returns.
			var result = activeObjects.Select(o => o.Name);
			return result;
		}

		private static bool HasIntervals(object element)
		{
		    var supportStringIntervals = element as ISupportStringIntervals;
			if (supportStringIntervals != null)
			{
				// An empty interval list means no texts by ID, so the element needs no refresh.
				return supportStringIntervals.Intervals.Count > 0;
			}

			return false;
		}

		/// <summary>
		/// Updates the screen window of this screen with the screen name
		/// </summary>
		private void UpdateRuntimeScreenWindowName()
		{
			if (this.ScreenWindow != null)
			{
				((ScreenWindow)this.ScreenWindow).Name = this.Name;
			}
		}

		/// <summary>
		/// Sets the ServiceProvider on the screen window object
		/// </summary>
		private void SetServiceProviderOnScreenWindow()
		{
			if (this.ScreenWindow != null)
			{
				((ScreenWindow)this.ScreenWindow).ServiceProvider = ScreenRootDesigner.DesignerHost;
			}
		}

		#region methods

		/// <summary>
		/// Used to show the screen in the runtime
		/// </summary>
		/// <param name="position">position where we want to show the screen</param>
		[Action(true, Name = "ShowScreen", ActionName = "Show Screen", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/screen_show.png",
			EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ScreenActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
			GroupName = "ScreenActionGroup", ObjectPathProvider = typeof(ScreenInstanceObjectPathProvider),
			KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
		public void Show(Point position)
		{
			// The body of this method will be handled by another method by the CodeGenerationHelper
		}

		/// <summary>
		/// Used to close the screen in the runtime
		/// </summary>
		[Action(Name = "CloseScreen", ActionName = "Close Screen", Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/screen_close.png",
			GroupName = "ScreenActionGroup", ReferenceType = ReferenceType.AliasName,
			ExplicitAuditTrail = true, KeyPanelIsSupported = KeyPanelSupport.Supported, HeadlessIsSupported = HeadlessSupport.Supported)]
		public void Close()
		{
			// This method is only for the configuration in the PAG
			// The code for this method is handled by a method implemented in the "CodeGenerationHelper" class
		}

		#endregion
		bool IMultiLanguageCodeProviderSettings.IsRefreshBindingsRequired
		{
			// Screens always ask for a refresh of their bindings when the language changes.
			get { return true; }
		}

		string IMultiLanguageCodeProviderSettings.RefreshBindingMethodName
		{
			// Name of the refresh method in the generated code; it must match the name the code
			// generator emits.
			get { return "RefreshOwnBindings"; }
		}

		IEnumerable<string> IMultiLanguageCodeProviderSettings.GetObjectsThatNeedRefreshedBindings()
		{
			return GetObjectsThatNeedRefreshedBindings();
		}

        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        IContainer components;
        IScreenWindow screen;
        readonly ILazy<IMultiLanguageServiceIde> multiLanguageService;
        IScreenRootDesigner screenRootDesigner;
        IAliasConfiguration aliasConfiguration;

		/// <summary>
		/// Name of the Show parameter; it must stay equal to "position" in Show(Point position).
		/// </summary>
		public const string PointVariableName = "position";
	}
}
