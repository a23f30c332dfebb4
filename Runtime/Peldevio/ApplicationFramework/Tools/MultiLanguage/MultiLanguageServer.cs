/*
 * Holds a project's language list, its designer resource items and its text ID resource items, and
 * hands loading, saving, build file listing and language selection to the multi-language service.
 * The constructor registers the instance with that service. Each list's change event is passed on
 * as a property change under that list's property name. Startup runs in order:
 * ISupportInitialize.BeginInit clears the ready flag and opens batch initialization of the
 * resource items, EndInit sets the flag again, IStartup.Init closes that batch, and IStartup.Run
 * applies a startup language on Windows CE or its simulation. The LanguageIndex setter and the
 * startup language path share one lock and the current index field.
 */
namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.IO;
	using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;

	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Attributes;
	using Core.Api.Lifecycle;
	using Core.Api.Platform;
	using Core.Api.Service;
	using Core.Api.Tools;
	using Core.Component.Api.CodeGeneration;
	using Core.Component.Api.ComponentModel;
	using Core.Component.Api.Instantiation;

	using Peldevio.ApplicationFramework.Attributes;
	using Peldevio.ApplicationFramework.Common.Designer;
	using Peldevio.ApplicationFramework.Common.Utilities;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using Peldevio.ApplicationFramework.Tools.MultiLanguage.Features;
	using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;
	using Peldevio.ApplicationFramework.Tools.OpcClient;


	/// <summary>
	/// The designer metadata allows one instance per project, forbids deleting it and loads it on
	/// startup.
	/// </summary>
	[DesignerMetadata(typeof(System.ComponentModel.Component), typeof(MultiLanguageServer), AllowMultiple = false, Scriptable = false, Deletable = false, LoadOnStartup = true)]
	[PeldevioDesigner("Peldevio.ApplicationFramework.Tools.MultiLanguage.MultiLanguageRootDesigner, ToolsIde", "System.ComponentModel.Design.IRootDesigner")]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[CustomTypeCodeDomSerializerOptions(true)]
	[DesignerRuntimeInstantiation(true, true, "MultipleLanguages", null)]
	[DependentUpon(typeof(GlobalController))]
	[PropertyPage("Peldevio.ApplicationFramework.Tools.MultiLanguage.PropertyPages.MultiLanguageGeneralPropertyPage, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", Title = "MultiLanguageGeneralPropertyPageTitle", IsFirstPage = true)]
	[DesignerPresentation("Functions", "MultiLanguageServerFunctionDisplayName", "pack://application:,,,/ResourcesIde;component/Images/Designers/Light/Language_32x32.png", "pack://application:,,,/ResourcesIde;component/Images/Designers/LanguageNew_32x32.png", "\uF45B", null, null, null, null)]
	public class MultiLanguageServer : BindableDesignerItemBase, IMultiLanguageServer, ISupportInitialize, IStartup
	{
		#region Constants

		public const string LanguagesPropertyName = "Languages";

		public const string ResourceItemsPropertyName = "ResourceItems";

		public const string TextIDResourceItemsPropertyName = "TextIDResourceItems";

		private const string LanguageIndexPropertyName = "LanguageIndex";

		#endregion

		#region Fields

		/// <summary>
		/// Guards currentlanguageIndex and startupLanguageAllowed, which both the LanguageIndex
		/// setter and LoadStartupLanguage read and write.
		/// </summary>
		private readonly object languageIndexSync;

		private string defaultLanguage = string.Empty;
		/// <summary>
		/// Stays null until the setter or the startup language stores a value; after a failed
		/// keyboard switch it holds a boxed int instead of the object that was passed in.
		/// </summary>
		private object currentlanguageIndex;

		private IMultiLanguageServiceCF multiLanguageService;
		private IResourceItemList<IResourceItem> systemResourceItems;

		/// <summary>
		/// Set only at the end of LoadStartupLanguage. On Windows CE or its simulation, the
		/// LanguageIndex setter stores a new index but skips the keyboard switch and the
		/// notification until this is true.
		/// </summary>
		private bool startupLanguageAllowed;
		private bool fontTemplatesEnabled;
		private event EventHandler fontTemplatesEnabledEvent;

		private readonly IExtendedBindingList<ILanguageInfo> languages;
		private readonly IResourceItemList<IDesignerResourceItem> resourceItems;
		private readonly IResourceItemList<ITextIDResourceItem> textIDResourceItems;
		/// <summary>
		/// False between BeginInit and EndInit; while false the LanguageIndex setter drops incoming
		/// values instead of deferring them.
		/// </summary>
		private bool ready;
		private IContainer components;

		#endregion

		#region Life cycle

		public MultiLanguageServer()
		{
			// Runs first so that components exists for Dispose.
			InitializeComponent();

			Ready = true;

			currentlanguageIndex = null;

			languageIndexSync = new object();

			// This first read of MultiLanguageService resolves and caches the service, so the
			// service must already be registered when the object is constructed.
			languages = MultiLanguageService.CreateLanguageList();
			Languages.ListChanged += OnLanguagesListChanged;

			resourceItems = new ResourceItemList<DesignerResourceItem, IDesignerResourceItem>();
			ResourceItems.ListChanged += OnResourceItemsListChanged;

			// Text ID items go into a list built with a TextIDValidator, unlike the plain designer
			// resource list.
			textIDResourceItems = new ValidatingResourceItemList<TextIDResourceItem, ITextIDResourceItem>(new TextIDValidator());
			TextIDResourceItems.ListChanged += OnTextIDListChanged;

			// Registration comes last, so the service only sees this instance once all three lists
			// and their handlers exist.
			MultiLanguageService.MultiLanguageServer = this;
			return;
		}

		#endregion

		#region Name

		[PeldevioReadOnly(true)]
		public override string Name
		{
			get { return base.Name; }
			set { base.Name = value; }
		}

		#endregion

		#region CurrentLanguageTag

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public string CurrentLanguageTag
		{
			// The tag is stored as a binding under the "CurrentLanguageTag" key.
			// CurrentLanguageExpressionName uses the same key, so both raise the same
			// notification.
			get { return GetBinding("CurrentLanguageTag"); }
			set
			{
				SetBinding(value, "CurrentLanguageTag");
				FirePropertyChanged("CurrentLanguageTag");
			}
		}

		#endregion

		#region CurrentLanguageExpressionName

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public IExpressionName CurrentLanguageExpressionName
		{
			get { return GetExpressionName("CurrentLanguageTag"); }
			set
			{
				SetExpressionName("CurrentLanguageTag", value);
				FirePropertyChanged("CurrentLanguageTag");
			}
		}

		#endregion

		#region LanguageIndex

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public object LanguageIndex
		{
			get { return currentlanguageIndex; }
			set
			{
				if (!Ready)
				{
					return;
				}

				lock (languageIndexSync)
				{
					Type valType = value.GetType();

					// An equal value, a DBNull or a string returns before any conversion, and the
					// stored index stays as it was.
					if (currentlanguageIndex != null && currentlanguageIndex.Equals(value))
					{
						// ReSharper disable once ReturnInsideLock
						return;
					}

					if (typeof(DBNull) == valType)
					{
						// ReSharper disable once ReturnInsideLock
						return;
					}

					if (value is string)
					{
						// ReSharper disable once ReturnInsideLock
						return;
					}

					try
					{
						// Both values are compared as Int16. A null current index converts to 0,
						// so if 0 is the first value set, it counts as unchanged and is not
						// stored. A first value of 3 is stored.
						int currentIntValue = Convert.ToInt16(currentlanguageIndex);
						int valIntValue = Convert.ToInt16(value);

						if (currentIntValue == valIntValue)
						{
							return;
						}

						// The value is stored before the platform gate, so on CE before startup
						// the index is kept without a keyboard switch or notification.
						currentlanguageIndex = value;

						if (PeldevioApplication.IsWinCEPlatform || PeldevioApplication.IsInCESimulationMode)
						{
							if (!startupLanguageAllowed)
							{
								return;
							}
						}

						bool rebootNecessary = false;

						// Only the concrete MultiLanguageServiceCF attempts a keyboard switch. Any
						// other implementation goes straight to the notification with no reboot.
						var multiLanguageServiceCF = MultiLanguageService as MultiLanguageServiceCF;

						if (multiLanguageServiceCF != null && !multiLanguageServiceCF.TryChangeLanguageKeyboard(valIntValue, out rebootNecessary))
						{
							// On a failed switch, the previous numeric index is restored and the
							// notification is queued to a thread pool thread rather than raised
							// inside the lock.
							currentlanguageIndex = currentIntValue;
							FirePickupLanguageNameChanged("LanguageIndex");
							return;
						}

						FirePropertyChanged("LanguageIndex");

						if (!rebootNecessary)
						{
							return;
						}

						// A reboot happens only when the keyboard switch reports that one is
						// needed.
						PeldevioApplication.ExitAndReboot();
					}
					catch (InvalidCastException)
					{
						// Values that cannot be converted are ignored, and the stored index is
						// left unchanged.
						return;
					}
					catch (ArgumentException)
					{
						return;
					}
				}
			}
		}

		#endregion

		#region Languages

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
		public IExtendedBindingList<ILanguageInfo> Languages
		{
			get { return languages; }
		}

		#endregion

		#region DefaultLanguage

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Visible)]
		public string DefaultLanguage
		{
			get { return defaultLanguage; }
			set
			{
				// When the service lookup yields null, only the field changes; otherwise the new
				// default also becomes the service's current language.
				defaultLanguage = value;

				(ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>())?
					.CurrentLanguage = defaultLanguage;
			}
		}

		#endregion

		#region MultiLanguageService

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public IMultiLanguageServiceCF MultiLanguageService
		{
			// Resolved on first use and cached, so later calls skip the container.
			get { return multiLanguageService ?? (multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceCF>()); }
		}

		#endregion

		#region ResourceItems

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[ForceProjectSerialization]
		public virtual IResourceItemList<IDesignerResourceItem> ResourceItems
		{
			get { return resourceItems; }
		}

		#endregion

		#region SystemResourceItems

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public virtual IResourceItemList<IResourceItem> SystemResourceItems
		{
			get
			{
				// Loaded from the assemblies on the first read. The change handler is attached
				// only then, which is why the unsubscribe in Dispose checks for null.
				if (systemResourceItems == null)
				{
					systemResourceItems = MultiLanguageService.GetSystemResourceItemsFromAssemblies();

					SubscribeEventForSystemResourceList();
				}

				return systemResourceItems;
			}
		}

		#endregion

		#region TextIDResourceItems

		[PeldevioBrowsable(false)]
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		[ForceProjectSerialization]
		public virtual IResourceItemList<ITextIDResourceItem> TextIDResourceItems
		{
			get { return textIDResourceItems; }
		}

		#endregion

		#region FontTemplatesEnabled

		public bool FontTemplatesEnabled
		{
			get { return fontTemplatesEnabled; }
			set
			{
				// Setting the same value raises no event.
				if (fontTemplatesEnabled == value)
				{
					return;
				}

				fontTemplatesEnabled = value;
				OnFontTemplatesEnabledChanged(EventArgs.Empty);
			}
		}

		#endregion

		#region SystemDialogFontTemplatesEnabled

		public bool SystemDialogFontTemplatesEnabled { get; set; }

		#endregion

		#region Ready

		private bool Ready
		{
			get { return ready; }
			set { ready = value; }
		}

		#endregion

		#region IKeyboardHelper

		private IKeyboardHelper KeyboardHelper
		{
			get { return KeyboardHelperFactory.KeyboardHelper; }
		}

		#endregion
		#region Methods

		protected virtual void RemoveEmptyLanguages()
		{
			// ToList takes the matches first, so removing them does not change the sequence being
			// enumerated. Languages whose name is null or empty are removed.
			foreach (var li in Languages.Where(lang => string.IsNullOrEmpty(lang.Name)).ToList())
			{
				Languages.Remove(li);
			}
		}

		/// <summary>
		/// Loading and saving go through the service using only the directory path.
		/// </summary>
		protected override void Load(string sourcePath, string fileName)
		{
			MultiLanguageService.Load(sourcePath);
		}

		protected override void Save(string destinationPath, string fileName)
		{
			MultiLanguageService.Save(destinationPath);
		}

		/// <summary>
		/// For each language used at runtime, this adds its resource file, its designer resource
		/// file, its text ID file when text IDs are enabled, and its keyboard layout file when that
		/// has a path. One shared text ID file named after a placeholder "TextID" language follows.
		/// For example, two runtime languages with text IDs enabled and no layout files give 2×3+1
		/// = 7 paths.
		/// </summary>
		protected override string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
		{
			string fullResourceFilePath;

			var files = new List<string>();

			foreach (ILanguageInfo languageInfo in Languages)
			{
				if (!languageInfo.UseInRuntime)
				{
					continue;
				}

				string resourceFileName = MultiLanguageSerializer.GetFileName<ResourceItem>(languageInfo);
				fullResourceFilePath = Path.Combine(sourcePath, resourceFileName);
				files.Add(fullResourceFilePath);

				resourceFileName = MultiLanguageSerializer.GetFileName<DesignerResourceItem>(languageInfo);
				fullResourceFilePath = Path.Combine(sourcePath, resourceFileName);
				files.Add(fullResourceFilePath);

				if (MultiLanguageService.IsTextIDEnabled())
				{
					resourceFileName = MultiLanguageSerializer.GetFileName<TextIDResourceItem>(languageInfo);
					fullResourceFilePath = Path.Combine(sourcePath, resourceFileName);
					files.Add(fullResourceFilePath);
				}

				IKeyboardLayoutInfo klayout = KeyboardHelper.GetKeyboardLayout(languageInfo.KeyboardLayoutName);

				if (klayout != null && !string.IsNullOrEmpty(klayout.FilePath))
				{
					files.Add(klayout.FilePath);
				}
			}

			if (MultiLanguageService.IsTextIDEnabled())
			{
				var languageInfoDummy = new LanguageInfo
				{
					Name = "TextID"
				};
				string resourceFileName = MultiLanguageSerializer.GetFileName<TextIDResourceItem>(languageInfoDummy);
				string textIDResourceFilePath = Path.Combine(sourcePath, resourceFileName);
				files.Add(textIDResourceFilePath);
			}

			return files.ToArray();
		}

		/// <summary>
		/// Opens batch initialization of the resource items; the matching EndInit for them comes
		/// from IStartup.Init, not from EndInit here.
		/// </summary>
		protected virtual void BeginInit()
		{
			Ready = false;
			((ISupportInitialize)ResourceItems).BeginInit();
		}

		/// <summary>
		/// Only restores Ready, so LanguageIndex values are accepted again.
		/// </summary>
		protected virtual void EndInit()
		{
			Ready = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The handler is removed before the container and the base are disposed.
				UnsubscribeEventForSystemResourceList();

				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Shows the reboot dialog only if a message box service is available, then reboots in
		/// either case.
		/// </summary>
		private static void ChangeIMERestartRequired()
		{
			IMessageBoxServiceCF messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>();

			messageBoxService?.Show(
				TextsCF.ChangeIMERebootNowDialogText,
				TextsCF.ChangeIMEDialogCaption,
				true,
				null);

			PeldevioApplication.ExitAndReboot();
		}

		private void FirePickupLanguageNameChanged(string language)
		{
			// The argument is a property name. The notification runs later on a thread pool
			// thread, with no ordering against the caller.
			ThreadPool.QueueUserWorkItem(state => FirePropertyChanged(language));
		}

		private void OnFontTemplatesEnabledChanged(EventArgs e)
		{
			if (fontTemplatesEnabledEvent != null)
			{
				fontTemplatesEnabledEvent(this, e);
			}
		}

		private void OnLanguagesListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged(LanguagesPropertyName);
		}

		private void OnResourceItemsListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged(ResourceItemsPropertyName);
		}

		private void OnTextIDListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged(TextIDResourceItemsPropertyName);

			// Added and deleted items only notify. Other change types also refresh the designer
			// items that refer to the changed text ID.
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
				case ListChangedType.ItemDeleted:
					return;
			}

			// Events with a negative OldIndex stop here. Otherwise the item at OldIndex supplies
			// the text ID whose designer items recompute their current value.
			if (e.OldIndex < 0) return;
			uint changedTextID = TextIDResourceItems[e.OldIndex].TextID;
			foreach (TextIDDesignerResourceItem resourceItem in ResourceItems.Where(ri => ri is TextIDDesignerResourceItem && ((TextIDDesignerResourceItem)ri).TextID == changedTextID))
			{
				resourceItem.UpdateCurrentValue();
			}
		}

		private void SubscribeEventForSystemResourceList()
		{
			((IBindingList)systemResourceItems).ListChanged += OnSystemResourceItemsListChanged;
		}

		private void UnsubscribeEventForSystemResourceList()
		{
			if (systemResourceItems == null)
			{
				return;
			}

			((IBindingList)systemResourceItems).ListChanged -= OnSystemResourceItemsListChanged;
		}

		private void OnSystemResourceItemsListChanged(object sender, ListChangedEventArgs e)
		{
			FirePropertyChanged("SystemResourceItems");
		}

		/// <summary>
		/// Load the startup Language if needed 
		/// </summary>
		private void LoadStartupLanguage()
		{
			// Off CE and off simulation, the flag is never set; the setter does not check it on
			// those platforms.
			if (!PeldevioApplication.IsWinCEPlatform && !PeldevioApplication.IsInCESimulationMode)
			{
				return;
			}

			lock (languageIndexSync)
			{
				if (PeldevioApplication.IsWinCEPlatform)
				{
					// On real CE the service is assumed to be the concrete MultiLanguageServiceCF.
					var multiLanguageServiceCF = (MultiLanguageServiceCF)MultiLanguageService;

					// Sources are tried in order: the stored startup language, then the current
					// index if a tag is bound and an index exists, then the keyboard default
					// layout. If none gives a value, the method returns and startupLanguageAllowed
					// stays false.
					StartupLanguageInfo startupLanguageInfo = multiLanguageServiceCF.ReadStartupLanguage();

					if (startupLanguageInfo == null &&
						!string.IsNullOrEmpty(CurrentLanguageTag) &&
						currentlanguageIndex != null)
					{
						startupLanguageInfo = new StartupLanguageInfo { LanguageIndex = Convert.ToInt32(currentlanguageIndex) };
					}

					if (startupLanguageInfo == null && KeyboardHelperFactory.DefaultLayout != null)
					{
						startupLanguageInfo = new StartupLanguageInfo { KeyboardLayoutInfo = KeyboardHelperFactory.DefaultLayout };
					}

					if (startupLanguageInfo == null)
					{
						return;
					}

					// The service returns the info it actually applied. A null result also leaves
					// startupLanguageAllowed false.
					startupLanguageInfo = multiLanguageServiceCF.ApplyStartupLanguage(startupLanguageInfo);

					if (startupLanguageInfo == null)
					{
						return;
					}

					if (startupLanguageInfo.IsValid)
					{
						// Written to the field directly, bypassing the setter, so no second
						// keyboard switch or reboot check happens.
						currentlanguageIndex = startupLanguageInfo.LanguageIndex;

						FirePropertyChanged(LanguageIndexPropertyName);
					}

					if (startupLanguageInfo.RebootRequired)
					{
						ChangeIMERestartRequired();
					}
				}

				// In simulation mode this is reached without touching the service, so the setter's
				// gate opens at once.
				startupLanguageAllowed = true;
			}
		}

		[Action(
			Name = "SetLanguage",
			ActionName = "Set Language",
			GroupName = "SettingsActionGroup",
			Image = "pack://application:,,,/ResourcesIde;component/Images/Actions/language_set.png",
			EditorTypeName = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.MultiLanguageActionEditor, ToolsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null",
			FeatureType = typeof(SetLanguageActionFeature),
			HeadlessIsSupported = HeadlessSupport.Full,
			KeyPanelIsSupported = KeyPanelSupport.Native)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public void SetLanguage(string languageName)
		{
			// Looked up on every call instead of through the cached property. When the lookup
			// yields null, the call does nothing.
			var multiLanguageService = ServiceContainerCF.GetServiceSafe<IMultiLanguageServiceCF>();

			if (multiLanguageService == null)
			{
				return;
			}

			multiLanguageService.CurrentLanguage = languageName;
		}

		#endregion

		#region Interface implementations

		IResourceItemList<IDesignerResourceItem> IMultiLanguageServer.ResourceItems => ResourceItems;

		IResourceItemList<IResourceItem> IMultiLanguageServer.SystemResourceItems => SystemResourceItems;

		IExtendedBindingList<ILanguageInfo> IMultiLanguageServer.Languages => Languages;

		IResourceItemList<ITextIDResourceItem> IMultiLanguageServer.TextIDResourceItems => TextIDResourceItems;

		string IMultiLanguageServer.CurrentLanguageTag
		{
			get { return CurrentLanguageTag; }
			set { CurrentLanguageTag = value; }
		}

		object IMultiLanguageServer.LanguageIndex
		{
			get { return LanguageIndex; }
			set { LanguageIndex = value; }
		}

		bool IMultiLanguageServer.FontTemplatesEnabled
		{
			[DebuggerStepThrough]
			get { return FontTemplatesEnabled; }
			[DebuggerStepThrough]
			set { FontTemplatesEnabled = value; }
		}

		bool IMultiLanguageServer.SystemDialogFontTemplatesEnabled
		{
			[DebuggerStepThrough]
			get { return SystemDialogFontTemplatesEnabled; }
			[DebuggerStepThrough]
			set { SystemDialogFontTemplatesEnabled = value; }
		}

		/// <summary>
		/// The accessors forward to the private delegate that OnFontTemplatesEnabledChanged
		/// invokes.
		/// </summary>
		event EventHandler IMultiLanguageServer.FontTemplatesEnabledChanged
		{
			add { fontTemplatesEnabledEvent += value; }
			remove { fontTemplatesEnabledEvent -= value; }
		}

		void IMultiLanguageServer.RemoveEmptyLanguages()
		{
			RemoveEmptyLanguages();
		}

		void ISupportInitialize.BeginInit()
		{
			BeginInit();
		}

		void ISupportInitialize.EndInit()
		{
			EndInit();
		}
		/// <summary>
		/// Closes the resource item initialization that BeginInit opened; Run then applies the
		/// startup language.
		/// </summary>
		void IStartup.Init()
		{
			((ISupportInitialize)ResourceItems).EndInit();
			return;
		}

		void IStartup.Run()
		{
			LoadStartupLanguage();
			return;
		}

		#endregion
		/// <summary>
		/// Creates the container that Dispose releases.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		// The attribute the project merge names a language item by; no code shows it, so it stands
		// as its own name.
		public const string LanguageCollectionPropertyName = nameof(LanguageCollectionPropertyName);
	}
}
