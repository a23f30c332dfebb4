/*
 * Generates the C# source of a start-up file for a built project. Callers register project items,
 * designers, screens to preload and namespaces, and then CreateCsharpFile turns them into text.
 * AssembleGlobalsContent fills a string.Format template with pieces that depend on the target. A
 * fixed sequence of Set* methods then replaces #Name# placeholders with literals taken from the
 * system settings, the project settings, the project manager and the running assembly. After that,
 * accessor properties are inserted after the first "using System.IO;", using lines are prepended,
 * and the text is written as UTF-16 through a WriteOnDiffHandler temporary path. The collected
 * state lives in instance fields and is not cleared after a write.
 */
#region Using directives

using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Core.Component.Api.Instantiation;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Runtime.Screen;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Peldevio.ApplicationFramework.Tools.Build.OutputGeneration;
using Peldevio.ApplicationFramework.Tools.Build.Screen.Alias;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Storage;
using Microsoft.CSharp;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Build
{
	/// <summary>
	/// Class used to generate globals.cs file
	/// </summary>
	public class GlobalsGenerator
	{
		/// <summary>
		/// List which contains all Imports which are defined in the output file </summary>
		private readonly Hashtable importsHashTable = new Hashtable();

		/// <summary>
		/// List with all project items which are defined in the file </summary>
		private readonly IList<IProjectItem> objectTagList = new List<IProjectItem>();

		/// <summary>
		/// Platform of the build. It is compared with WinCE to choose the variant of several
		/// emitted snippets, and with Windows to choose the generated namespace.
		/// </summary>
		private readonly Core.Api.ProjectTarget.ITarget target;
		private readonly Core.Api.Utilities.ILazy<IEncryptionStrategyFactory> encryptionStrategy;
		/// <summary>
		/// Resolved through Value only while assembling the content and setting the revision, so a
		/// project must be available by the time CreateCsharpFile runs.
		/// </summary>
		private readonly Core.Api.Utilities.ILazy<IProjectManager> projectManager;

		/// <summary>
		/// Name written for #StartUpObject#. AddObjectType fills it from the first added item while
		/// it is null or empty.
		/// </summary>
		private string startUpObject;
		private IProjectRunTimeSettings projectSettings;
		private ISystemSettings systemSettings;

		/// <summary>
		/// Designers whose types ask for runtime instantiation. SetModelTypes replaces this list
		/// with a dependency-ordered copy before emitting their names.
		/// </summary>
		private IList<IDesignerProjectItem> designerItemsToCreateList;

		/// <summary>
		/// List with the designers which should be preloaded at startuptime
		/// </summary>
		private readonly IList<IScreenDesignerProjectItem> designersToPreload;

		#region Constructors & Initialization

		/// <summary>
		/// Constructor for GlobalsGenerator
		/// </summary>
		/// <param name="target"></param>
		public GlobalsGenerator(Core.Api.ProjectTarget.ITarget target)
			: this(target, Core.Api.Service.ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IProjectManager>())
		{
		}

		/// <summary>
		/// Constructor for GlobalsGenerator
		/// </summary>
		/// <param name="target"></param>
		/// <param name="encryptionStrategy"></param>
		/// <param name="projectManager"></param>
		public GlobalsGenerator(Core.Api.ProjectTarget.ITarget target, Core.Api.Utilities.ILazy<IEncryptionStrategyFactory> encryptionStrategy, Core.Api.Utilities.ILazy<IProjectManager> projectManager)
		{
			// Defaults give every Set* step non-null settings to read even if the caller never
			// assigns them. The empty StartUpObject lets the first AddObjectType pick the startup
			// item.
			SystemSettings = new SystemSettings();
			ProjectSettings = new ProjectSettings();
			StartUpObject = string.Empty;
			designersToPreload = new List<IScreenDesignerProjectItem>();
			DesignerItemsToCreateList = new List<IDesignerProjectItem>();

			// Replaces the list created by the field initializer, so the instance starts with an
			// empty list either way.
			objectTagList = new List<IProjectItem>();
			this.target = target;
			this.encryptionStrategy = encryptionStrategy;
			this.projectManager = projectManager;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets/sets the startup object
		/// </summary>
		public string StartUpObject
		{
			get { return startUpObject; }
			set { startUpObject = value; }
		}

		/// <summary>
		/// Gets or sets the project runtime settings.
		/// </summary>
		/// <value>
		/// The project settings.
		/// </value>
		public IProjectRunTimeSettings ProjectSettings
		{
			get { return projectSettings; }
			set { projectSettings = value; }
		}

		/// <summary>
		/// Gets or sets the system settings.
		/// </summary>
		/// <value>
		/// The system settings.
		/// </value>
		public ISystemSettings SystemSettings
		{
			get { return systemSettings; }
			set { systemSettings = value; }
		}

		/// <summary>
		/// The ApplicationHost
		/// </summary>
		protected string ApplicationHost
		{
			get
			{
				// Getting the config file path.
				const string path = "Config";

				// WinCE targets pass true as the last ApplicationHost constructor argument and all
				// other targets pass false. The rest of the emitted statement, including the
				// relative "Config" folder, is identical.
				if (target.Id != Core.Api.Platform.TargetPlatform.WinCE)
					return "appHost = new Peldevio.ApplicationFramework.Common.Runtime.ApplicationHost(ProductProperties.ProductCompany, ProductProperties.ProductName, System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase), \"" + path + "\", false);";

				return "appHost = new Peldevio.ApplicationFramework.Common.Runtime.ApplicationHost(ProductProperties.ProductCompany, ProductProperties.ProductName, System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase), \"" + path + "\", true);";
			}
		}

		/// <summary>
		/// The SetWorkingFolder definition
		/// </summary>
		protected string SetWorkingFolderDefinition
		{
			get
			{
				// Only non-WinCE targets get the DllImport declaration; WinCE targets get only the
				// using line. It is inserted into the class body, and it also supplies the
				// "using System.IO;" line that GetHeaderSize searches for.
				return target.Id != Core.Api.Platform.TargetPlatform.WinCE ? "using System.IO;\n\n[DllImport(\"coredll.dll\", EntryPoint=\"SetCurrentDirectoryW\", CallingConvention=CallingConvention.Cdecl)]\r\n    static extern int SetCurrentDirectory(String path);" : "using System.IO;";
			}
		}

		/// <summary>
		/// The SetWorkingFolder call
		/// </summary>
		protected string SetWorkingFolderCall
		{
			get
			{
				// Only non-WinCE targets get a statement here. For WinCE the {3} slot of the
				// generated Main stays empty.
				return target.Id != Core.Api.Platform.TargetPlatform.WinCE ? "Directory.SetCurrentDirectory(Peldevio.ApplicationFramework.Common.WindowsCE.FileSystem.GetRightFolder());" : string.Empty;
			}
		}

		/// <summary>
		/// The PropertyTemplate
		/// </summary>
		protected string PropertyTemplate
		{
			get
			{
				// Static accessor for plain designers. SetOutputDevices replaces its private-name,
				// public-name and DesignerInstance_Placeholder_ClassType tokens. The Adapted and
				// Indexed class-type tokens contain DesignerInstance_Placeholder_ClassType as a
				// substring, so that shorter replacement must only be applied to this template and
				// to OutputDevicePropertyTemplate.
				return "public static global::DesignerInstance_Placeholder_ClassType Instance_Placeholder_PrivateObjectName\n        {\n            get { return RuntimeProject.ProjectItems.GetDisplayItemInstance(\"Instance_Placeholder_PublicObjectName\") as global::DesignerInstance_Placeholder_ClassType; }\n        }";
			}
		}

		/// <summary>
		/// The AdaptedPropertyTemplate
		/// </summary>
		protected string AdaptedPropertyTemplate
		{
			get
			{
				// Instance (non-static) accessor used for designers carrying a
				// ScriptAdapterAttribute. Its class-type token is filled with the adapter type's
				// full name.
				return "public global::AdaptedDesignerInstance_Placeholder_ClassType Instance_Placeholder_AdaptedDesignerPrivateObjectName\n        {\n            get { return RuntimeProject.ProjectItems.GetDisplayItemInstance(\"Instance_Placeholder_PublicObjectName\") as global::AdaptedDesignerInstance_Placeholder_ClassType; }\n        }";
			}
		}

		/// <summary>
		/// The OutputDevicePropertyTemplate
		/// </summary>
		protected string OutputDevicePropertyTemplate
		{
			get
			{
				// Like PropertyTemplate, but looks the instance up in RuntimeProject.OutputDevices
				// by the device's item name. The property name is the device object's type name.
				return "public static global::DesignerInstance_Placeholder_ClassType Instance_Placeholder_PrivateObjectName\n        {\n            get { return RuntimeProject.OutputDevices.ProjectItems.GetInitializedInstance(\"Instance_Placeholder_PublicObjectName\") as global::DesignerInstance_Placeholder_ClassType; }\n        }";
			}
		}

		/// <summary>
		/// Screen message indexer
		/// </summary>
		protected string UnIndexedScreenTemplate
		{
			get
			{
				// Used for screens without redundant instance names. The same project item name
				// serves as both the property name and the lookup key. The class type comes from
				// ScreenPathHelper.GetPath with "Adapted".
				return @"public global::AdaptedDesignerInstance_Placeholder_ClassType Instance_Placeholder_AdaptedDesignerPrivateObjectName
        {
            get
            {
                ScreenBase instance = getScreenBaseInstance(""Instance_Placeholder_ProjectItem"") as ScreenBase;
                if (instance == null)
                {
                    instance = RuntimeProject.ProjectItems.GetDisplayItemInstance(""Instance_Placeholder_ProjectItem"") as ScreenBase;
                }

                return instance as global::AdaptedDesignerInstance_Placeholder_ClassType;
            }
        }";
			}
		}

		/// <summary>
		/// Indexed screen message indexer
		/// </summary>
		protected string IndexedScreenTemplate
		{
			get
			{
				// Used when a screen has redundant instance names. The property name gets an
				// "Indexed" suffix, and its type is the indexer class named for that screen,
				// qualified with the generated namespace.
				return @"public global::IndexedDesignerInstance_Placeholder_ClassType Instance_Placeholder_IndexedDesignerPrivateObjectName
        {
            get
            {
                IIndexedScreen instance = getIndexedDesignerInstance(""Instance_Placeholder_ProjectItem"");
                if (instance == null)
                {
                    instance = RuntimeProject.ProjectItems.GetDisplayItemInstance(""Instance_Placeholder_ProjectItem"") as IIndexedScreen;
                }

                return instance as global::IndexedDesignerInstance_Placeholder_ClassType;
            }
        }";
			}
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// List with the designers which have to be instantiated at runtime
		/// </summary>
		private IList<IDesignerProjectItem> DesignerItemsToCreateList
		{
			get { return designerItemsToCreateList; }
			set { designerItemsToCreateList = value; }
		}

		/// <summary>
		/// List with the designers which should be preloaded at startuptime
		/// </summary>
		private IList<IScreenDesignerProjectItem> DesignersToPreload
		{
			get { return designersToPreload; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a designer to the list with designers that have to be instantiated
		/// </summary>
		/// <param name="projectItem"></param>
		public void AddDesignerToCreateAtRuntime(IProjectItem projectItem)
		{
			try
			{
				// Items that are not designers are ignored without error.
				var designer = projectItem as IDesignerProjectItem;
				if (designer == null)
					return;

				// Only types whose DesignerRuntimeInstantiationAttribute is declared directly on
				// the type and has Instantiate set are kept.
				if (!IsInstantiated(designer.DesignerType))
					return;

				// Contains guards against duplicates, so adding the same designer twice emits its
				// name once in #ModelTypes#.
				if (DesignerItemsToCreateList.Contains(designer) == false)
					DesignerItemsToCreateList.Add(designer);
			}
			catch (ArgumentException)
			{
			}
		}

		/// <summary>
		/// A null list is ignored. Each item goes through the same filtering as the single-item
		/// overload.
		/// </summary>
		public void AddDesignersToCreateAtRuntime(List<IProjectItem> projectItems)
		{
			if (projectItems == null) return;
			foreach (var item in projectItems)
			{
				AddDesignerToCreateAtRuntime(item);	
			}
		}

		/// <summary>
		/// Adds a designer to the list of screens to be preloaded
		/// </summary>
		/// <param name="projectItem"></param>
		public void AddDesignerToPreloadScreenList(IProjectItem projectItem)
		{
			// Only screen designers flagged PreloadAtRuntimeStartup are kept. No duplicate check
			// is made, so a screen added twice appears twice in #ScreenList#.
			var screen = projectItem as IScreenDesignerProjectItem;
			if (screen != null)
			{
				if (screen.PreloadAtRuntimeStartup)
				{
					DesignersToPreload.Add(screen);
				}
			}
		}

		/// <summary>
		/// Add an object type
		/// </summary>
		/// <param name="projectItem"></param>
		public void AddObjectType(IProjectItem projectItem)
		{
			try
			{
				// Items are added even if they are not designers, because SetOutputDevices filters
				// them later. Duplicates are kept.
				objectTagList.Add(projectItem);

				// The first added item wins. With items A then B and no earlier StartUpObject, the
				// startup object becomes A.
				if (string.IsNullOrEmpty(startUpObject))
				{
					startUpObject = projectItem.Name;
				}
			}
			catch(ArgumentException)
			{
			}
		}

		/// <summary>
		/// Add an import
		/// </summary>
		/// <param name="nameSpace"></param>
		public void AddImports(string nameSpace)
		{
			try
			{
				// The table is used as a set keyed by namespace. Hashtable.Add throws
				// ArgumentException for a repeated key and ArgumentNullException, a subclass, for
				// a null key. The catch therefore drops both duplicates and null.
				importsHashTable.Add(nameSpace, nameSpace);
			}
			catch (ArgumentException)
			{
			}
		}

		/// <summary>
		/// Creates the csharp file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		public void CreateCsharpFile(string fileName)
		{
			// Template text that still contains its #Name# placeholders.
			var outputStringBuilder = new StringBuilder(AssembleGlobalsContent());

            // StringBuilder.Replace does nothing when a placeholder does not occur, so each Set*
            // call only changes text that contains its token. SetOutputDevices and
            // SetImportsInProject come last. The first inserts templates at an offset measured on
            // the current text. The second prepends using lines so they precede the [assembly:
            // ...] attribute emitted by SetDebug, as C# requires using directives to come before
            // global attributes.
            SetDebug(outputStringBuilder);
			SetEnableExporter(outputStringBuilder);
			SetLinkObjectTimerRate(outputStringBuilder);
			SetProjectRevision(outputStringBuilder);
			SetSystemSettings(outputStringBuilder);
			SetProjectSettings(outputStringBuilder);
			SetProductVersion(outputStringBuilder);
			SetStartUpObject(outputStringBuilder);
			SetModelTypes(outputStringBuilder);
			SetPredefinedScreens(outputStringBuilder);
			SetOutputDevices(outputStringBuilder);
			SetImportsInProject(outputStringBuilder);

			// Check if the directory already exists
			string folder = Path.GetDirectoryName(fileName);
			// Creates the target folder, including any absent parent folders, before the write.
			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);

			// Write the file
			using (var owdh = WriteOnDiffHandler.Create(fileName))
			{
				// The text goes to the handler's temporary path rather than to fileName.
				// Encoding.Unicode writes UTF-16 little-endian.
				File.WriteAllText(
					owdh.TempFilePath,
					outputStringBuilder.ToString(),
					Encoding.Unicode);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Gets a value indicating whether the type is instantiated at application startup.
		/// </summary>
		private static bool IsInstantiated(Type dataType)
		{
			// A missing attribute means false.
			var attribute = GetAttributeOrNull(dataType);
			return attribute == null ? false : attribute.Instantiate;
		}

		/// <summary>
		/// Gets a value indicating whether the type will have an accessor property generated for it.
		/// </summary>
		private static bool HasGeneratedAccessor(Type dataType)
		{
			// Decides in SetOutputDevices whether an item gets any accessor property. Returns
			// false when the attribute is absent.
			var attribute = GetAttributeOrNull(dataType);
			return attribute == null ? false : attribute.GenerateAccessor;
		}

		/// <summary>
		/// Gets the <see cref="DesignerRuntimeInstantiationAttribute"/> for the type.
		/// </summary>
		private static DesignerRuntimeInstantiationAttribute GetAttributeOrNull(Type dataType)
		{
			// inherit is false, so an attribute declared only on a base class is not seen. When
			// several attributes are returned, the first one is used.
			var attributes = dataType.GetCustomAttributes(typeof(DesignerRuntimeInstantiationAttribute), false);
			return attributes.Any() ? (DesignerRuntimeInstantiationAttribute)attributes[0] : null;
		}

		/// <summary>
		/// Convert a data value to an appropriate literal with the right formating
		/// </summary>
		/// <param name="propertyValue"></param>
		/// <returns></returns>
		private static string GetConvertedValue(object propertyValue)
		{
			// Produces C# literal text. For example, null becomes null, the string abc becomes
			// @"abc", and true becomes true (bool.ToString would give True). Other values use
			// ToString, so the int 5 becomes 5.
			if (propertyValue == null) return "null";

			// handle the string, encapsulate it with
			// quotes
			if (propertyValue is string) return string.Format("@\"{0}\"", propertyValue as string);

			// handle the boolean
			if (propertyValue is bool)
				return ((bool) propertyValue) == true ? "true" : "false";

			// unhandled, let the c# compiler framework handle it
			return propertyValue.ToString();
		}

		/// <summary>
		/// Order the list by root components, dependant of the master page relations
		/// </summary>
		/// <param name="itemlist"></param>
		/// <returns></returns>
		private static IEnumerable<IDesignerProjectItem> GetOrderedList(IEnumerable<IDesignerProjectItem> itemlist)
		{
			// Delegates the ordering to ProjectItemSorter. SetModelTypes uses the result as the
			// order of names in #ModelTypes#.
			return ProjectItemSorter.GetItemsInRootComponentDependencyOrder(itemlist);
		}

		/// <summary>
		/// Returns the offset just past the first "using System.IO;". The token is 16 characters
		/// long, so if it starts at index 400 the result is 416.
		/// </summary>
		private static int GetHeaderSize(string sb)
		{
			var headerString = "using System.IO;";
			return sb.IndexOf(headerString) + headerString.Length;
		}

		/// <summary>
		/// Sets the product version.
		/// </summary>
		/// <param name="sb"></param>
		private void SetProductVersion(StringBuilder sb)
		{
			sb.Replace("#ProductVersionString#", 
				string.Format("return \"{0}\";", Assembly.GetEntryAssembly().GetName().Version.ToString()));
		}

		/// <summary>
		/// Sets the timer rate
		/// </summary>
		/// <param name="sb"></param>
		private void SetLinkObjectTimerRate(StringBuilder sb)
		{
			// Both values are fixed and do not depend on any setting.
			sb.Replace("#LinkObjectTimerRate#", "1000");
			sb.Replace("#EnableFaithfulShutdown#", "false");
		}

		/// <summary>
		/// Sets the system settings.
		/// </summary>
		/// <param name="sb">The SB.</param>
		private void SetSystemSettings(StringBuilder sb)
		{
			// The GUID is emitted as a Guid.Parse call and the alarm target as an
			// AlarmButtonClickBehavior member name, so both compile as expressions in the
			// generated file.
			sb.Replace("#ProjectGuid#", String.Format("Guid.Parse(\"{0}\")", SystemSettings.ProjectGuid));
			sb.Replace("#AlarmButtonShowScreenTarget#", String.Format("AlarmButtonClickBehavior.{0}", SystemSettings.AlarmButtonShowScreenTarget));
			// Booleans go through ToString().ToLower() to become the C# literals true and false.
			// This value is read from ProjectSettings even though it sits among the system
			// settings.
			sb.Replace("#KeepDisplayOnWhileNotifierWindowIsVisible#", ProjectSettings.KeepDisplayOnWhileNotifierWindowIsVisible.ToString().ToLower());
			sb.Replace("#IsKeyPanel#", SystemSettings.IsKeyPanel.ToString().ToLower());
			// Inserted without quotes. It is empty when no culture has the configured LCID.
			sb.Replace("#CultureName#", GetCurrentCultureName());
			sb.Replace("#FtpServerFriendlyNamesEnabled#", SystemSettings.FtpServerFriendlyNamesEnabled.ToString().ToLower());
			sb.Replace("#ScreenRotationAngle#", SystemSettings.ScreenRotationAngle.ToString());
			sb.Replace("#IsHeadless#", SystemSettings.IsHeadless.ToString().ToLower());
		}

		/// <summary>
		/// When several cultures share the LCID, the enumeration order of CultureInfo.GetCultures
		/// decides which name is returned.
		/// </summary>
		private string GetCurrentCultureName()
		{
			// Fetch the first culture where culture.LCID == systemSettings.RegionLCID
			CultureInfo result = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(CultureHasMatchingLCID);
			
			// If no culture is found, result is null, so we return an empty string
			return result?.Name ?? "";
		}
		
		/// <summary>
		/// Concatenates one "ComPortModes[key] = value;" statement per entry with no separator. For
		/// example, entries 1:A and 2:B give ComPortModes[1] = A;ComPortModes[2] = B;. Returns an
		/// empty string when ComPortModes is null.
		/// </summary>
		private string GetPlcModelTypes()
		{
			if (SystemSettings.ComPortModes == null)
			{
				return string.Empty;
			}

			var result = string.Empty;

			foreach (var kvp in SystemSettings.ComPortModes)
			{
				var data = string.Format("ComPortModes[{0}] = {1};", kvp.Key, kvp.Value);
				result += data;
			}

			return result;
		}

		/// <summary>
		/// Sets the project settings.
		/// </summary>
		/// <param name="sb">The SB.</param>
		private void SetProjectSettings(StringBuilder sb)
		{
			// Generates the security level parameter for local storage providers
			var lhspSettings = ProjectSettings.StorageProviderSettings as global::Peldevio.ApplicationFramework.Storage.Settings.ILocallyHostedStorageProviderSettings;

			// Set properties from the ProjectSettings
			sb.Replace("#StorageProviderTypeName#", ProjectSettings.StorageProviderSettings.DisplayName);
			// The lhsp declaration is emitted only when the provider settings implement
			// ILocallyHostedStorageProviderSettings. Otherwise the placeholder becomes empty.
			sb.Replace("#StorageProviderSettings#", lhspSettings == null ? "" : "var lhsp = ProjectSettings.StorageProviderSettings as ILocallyHostedStorageProviderSettings;");
			// Casts further to the concrete LocallyHostedProjectStorageProviderSettings. Any other
			// type, including other implementations of the interface, arrives as null and gets
			// StandardVault.
			sb.Replace("#StorageProviderSecurityLevel#", GetLHPSecurityLevel(lhspSettings as LocallyHostedProjectStorageProviderSettings));
			// The title and the keyboard layout name are wrapped as verbatim strings, so
			// backslashes pass through unchanged.
			sb.Replace("#MainScreenTitle#", string.Format("@\"{0}\"", ProjectSettings.MainScreenTitle));
			sb.Replace("#MainScreenSizeWidth#", ProjectSettings.MainScreenSize.Width.ToString());
			sb.Replace("#MainScreenSizeHeight#", ProjectSettings.MainScreenSize.Height.ToString());
            sb.Replace("#MainScreenLocationX#", ProjectSettings.StartupLocation.X.ToString());
            sb.Replace("#MainScreenLocationY#", ProjectSettings.StartupLocation.Y.ToString());
			sb.Replace("#BorderStyle#", ProjectSettings.BorderStyle.ToString());
			sb.Replace("#TerminalGroup#", ProjectSettings.TerminalGroup.ToString());
			// A null time zone becomes the literal null. Otherwise the id is quoted as a regular
			// string, so UTC becomes "UTC".
			sb.Replace("#TimeZoneOSId#", ProjectSettings.TimeZoneOSId == null ? "null" : @"""" + ProjectSettings.TimeZoneOSId + @"""");
			sb.Replace("#UseWideScrollbars#", ProjectSettings.UseWideScrollbars.ToString().ToLower());
			sb.Replace("#MaximizeOnStartup#", ProjectSettings.MaximizeOnStartup.ToString().ToLower());
			sb.Replace("#Topmost#", ProjectSettings.Topmost.ToString().ToLower());
			sb.Replace("#IsOnScreenKeyboardEnabled#", ProjectSettings.IsOnScreenKeyboardEnabled.ToString().ToLower());
			// The text from ToCommandString is inserted as is.
			sb.Replace("#OnScreenKeyboardSizeProperties#", ProjectSettings.OnScreenKeyboardSizeProperties.ToCommandString());
			sb.Replace("#KeyboardLayoutName#", string.Format("@\"{0}\"", ProjectSettings.KeyboardLayoutName));
			sb.Replace("#AdjustForDaylightSaving#", ProjectSettings.AdjustForDaylightSaving.ToString().ToLower());
			sb.Replace("#TouchBeep#", ProjectSettings.TouchBeep.ToString().ToLower());
			// Emitted as a fully qualified enum member, so a value named X becomes
			// Peldevio.ApplicationFramework.Interfaces.Runtime.GraphicsQualityMode.X.
			sb.Replace("#GraphicsQualityMode#", "Peldevio.ApplicationFramework.Interfaces.Runtime.GraphicsQualityMode." + ProjectSettings.GraphicsQualityMode.ToString());
			sb.Replace("#EnableWatchDogSettings#", ProjectSettings.EnableWatchDogSettings.ToString().ToLower());
			sb.Replace("#WatchDogTimeOut#", ProjectSettings.WatchDogTimeOut.ToString());
			// Expands into one AddSetting statement per stored setting.
			sb.Replace("#StorageProviderCollection#", GetStorageProviderCollection());
            sb.Replace("#InputDelay#", ProjectSettings.InputDelay.ToString());
		}

		/// <summary>
		/// Return security level for local storage provider
		/// </summary>
		/// <param name="lhspSettings"></param>
		/// <returns></returns>
		private string GetLHPSecurityLevel(LocallyHostedProjectStorageProviderSettings lhspSettings)
		{
			// Null settings, or storage not on an SD card, yield StandardVault. Only an SD-card
			// location yields SDCard.
			if (lhspSettings == null || !lhspSettings.StorageLocationIsSdCard)
			{
				return "Peldevio.ApplicationFramework.Interfaces.VaultConfigurationFlags.StandardVault";
			}

			return "Peldevio.ApplicationFramework.Interfaces.VaultConfigurationFlags.SDCard";
		}

		/// <summary>
		/// Returns initialization for the Storage Provider.
		/// </summary>
		/// <returns>The C# statements needed to initialize the Storage Provider.</returns>
		private string GetStorageProviderCollection()
		{
			string data = string.Empty;
			// StorageProviderSettings is dereferenced here, so it must be non-null. Each pair
			// becomes one line: key Root with string value C:\Data gives
			// ProjectSettings.StorageProviderSettings.AddSetting("Root", @"C:\Data"); followed by
			// \n. No settings give an empty string.
			foreach (var setting in ProjectSettings.StorageProviderSettings.Settings)
			{
				data += string.Format(CultureInfo.InvariantCulture, "ProjectSettings.StorageProviderSettings.AddSetting(\"{0}\", {1});\n", setting.Key, GetConvertedValue(setting.Value));
			}
			return data;
		}

		/// <summary>
		/// Gets the storage provider settings.
		/// </summary>
		/// <param name="lhspSettings">.</param>
		/// <returns></returns>
		private string GetStorageProviderSettings(LocallyHostedProjectStorageProviderSettings lhspSettings)
		{
			string result = "";

			// If not found, return empty string.
			if (lhspSettings == null)
			{
				return result;
			}
			// SD-card storage writes the fixed text SDCard instead of the configured
			// RootDirectory, giving lhsp.RootDirectory = @"SDCard";.
			result = string.Format(
			   CultureInfo.InvariantCulture,
			   "lhsp.RootDirectory = @\"{0}\";",
			   lhspSettings.StorageLocationIsSdCard ? "SDCard" : lhspSettings.RootDirectory);
			
			return result;
		}

        /// <summary>
        /// Sets the startup object
        /// </summary>
        /// <param name="sb"></param>
        private void SetStartUpObject(StringBuilder sb)
        {
            // A null or empty startup object falls back to Default.
            sb.Replace("#StartUpObject#", (string.IsNullOrEmpty(this.startUpObject) ? "Default" : this.startUpObject));
        }

        /// <summary>
        /// Sets the model types.
        /// </summary>
        /// <param name="sb"></param>
        private void SetModelTypes(StringBuilder sb)
        {
            // reorder the list with the root components
            DesignerItemsToCreateList = GetOrderedList(DesignerItemsToCreateList).ToList();

            // construct list with the instances to be created
            string replacement = string.Join(", ", DesignerItemsToCreateList.Select(
                di => "\"" + di.Name + "\""
                ));

            // Names are quoted and comma-separated in dependency order, so A and B give "A", "B".
            // No designers give an empty replacement. The field now holds the ordered copy, so a
            // later call reorders an already ordered list.
            sb.Replace("#ModelTypes#", replacement);
        }

		/// <summary>
		/// Sets the screens.
		/// </summary>
		/// <param name="sb"></param>
		private void SetPredefinedScreens(StringBuilder sb)
		{
			string tempName = string.Empty;

			char seperator = '@';

			// construct the list with the designers
			foreach (IScreenDesignerProjectItem designer in DesignersToPreload)
			{
				if (!string.IsNullOrEmpty(tempName))
				{
					tempName += "\"";
				}
				// Each name is wrapped in @, and consecutive names are joined by a double quote. A
				// then B give @A@"@B@. No preloaded screens give an empty string.
				tempName = tempName + seperator + designer.Name + seperator;
			}

			// replace the variable #ScreenList#
			sb.Replace("#ScreenList#", tempName);
		}

		/// <summary>
		/// Write the output devices to the file
		/// </summary>
		/// <param name="outputStringBuilder"></param>
		private void SetOutputDevices(StringBuilder outputStringBuilder)
		{
			// Measured once on the fully substituted text. Repeated inserts at this offset never
			// shift it, because nothing before it changes. Each insert lands before the previous
			// one, so output appears in the reverse of loop order.
			int headerSize = GetHeaderSize(outputStringBuilder.ToString());

            IScreenDesignerRedundantData screenData;
            string extraScreenCode = string.Empty;
            Type adaptedType;

			// Sorted by name, but because each insert goes to the same offset, the generated
			// accessors end up in descending name order.
			foreach (IProjectItem projectItem in this.objectTagList.OrderBy(pi => pi.Name))
			{
                IDesignerProjectItem designerProjectItem = projectItem as IDesignerProjectItem;
                // Non-designer items, and designers whose type lacks GenerateAccessor, get no
                // property.
                if (designerProjectItem == null || !HasGeneratedAccessor(designerProjectItem.DesignerType))
                {
                    continue;
                }

                screenData = designerProjectItem as IScreenDesignerRedundantData;
                if (screenData != null)
                {
                    // Screens with redundant instance names get an indexer class plus an indexed
                    // property. The class is inserted first, so the property inserted afterwards
                    // sits above it.
                    if (screenData.RedundantInstanceNames != null && screenData.RedundantInstanceNames.Length > 0)
                    {
                        extraScreenCode = GetScreenRedundantNamesSourceCode(designerProjectItem.Name, screenData.RedundantInstanceNames, "\t");
                        outputStringBuilder.Insert(headerSize, Environment.NewLine + extraScreenCode);

                        // Qualifies the indexer class name with the same namespace
                        // GetRampUpNamespace gives the generated file.
                        extraScreenCode = IndexedScreenTemplate.Replace("Instance_Placeholder_ProjectItem", designerProjectItem.Name)
                                                                .Replace("Instance_Placeholder_IndexedDesignerPrivateObjectName", designerProjectItem.Name + "Indexed")
                                                                .Replace("IndexedDesignerInstance_Placeholder_ClassType", GetRampUpNamespace() + "." + ScreenInstanceIndexerCodeGenerator.GetIndexerClassName(designerProjectItem.Name));
                    }
                    else
                    {
                        extraScreenCode = UnIndexedScreenTemplate.Replace("Instance_Placeholder_ProjectItem", projectItem.Name)
                                                                  .Replace("Instance_Placeholder_AdaptedDesignerPrivateObjectName", projectItem.Name)
                                                                  .Replace("AdaptedDesignerInstance_Placeholder_ClassType", ScreenPathHelper.GetPath(projectItem.Name, "Adapted"));
                    }
                }
                else if (IsBaseScreen(designerProjectItem, out adaptedType))
                {
                    // Designers with a ScriptAdapterAttribute, including an inherited one, get an
                    // instance property typed as the adapter type.
                    extraScreenCode = AdaptedPropertyTemplate.Replace("AdaptedDesignerInstance_Placeholder_ClassType", adaptedType.FullName)
                                                                .Replace("Instance_Placeholder_AdaptedDesignerPrivateObjectName", projectItem.Name)
                                                                .Replace("Instance_Placeholder_PublicObjectName", projectItem.Name);
                }
                else
                {
                    // All remaining designers get a static property typed as the designer type's
                    // full name.
                    extraScreenCode = PropertyTemplate.Replace("Instance_Placeholder_PrivateObjectName", projectItem.Name)
                                                        .Replace("Instance_Placeholder_PublicObjectName", projectItem.Name)
                                                        .Replace("DesignerInstance_Placeholder_ClassType", designerProjectItem.DesignerType.FullName);
                }
                outputStringBuilder.Insert(headerSize, extraScreenCode);
			}

			// When no device manager service is available, only the designer accessors are
			// generated.
			var outputDeviceService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IDeviceManagerService>();
			if (outputDeviceService == null)
				return;

			var outputDevices = outputDeviceService.OutputDeviceProjectItems;
			foreach (var outputDevice in outputDevices)
			{
				// The property name is the contained object's type name, while the lookup key is
				// the device's item name. These accessors are inserted at the same offset after
				// the designer ones, so they appear above them.
				var accessor = OutputDevicePropertyTemplate.Replace("Instance_Placeholder_PrivateObjectName", outputDevice.ContainedObject.GetType().Name)
					.Replace("Instance_Placeholder_PublicObjectName", outputDevice.Name)
					.Replace("DesignerInstance_Placeholder_ClassType", outputDevice.ContainedObject.GetType().FullName);

				outputStringBuilder.Insert(headerSize, accessor);
			}
		}

        private bool IsBaseScreen(IDesignerProjectItem designerProjectItem, out Type adaptedType)
        {
            // inherit is true here, unlike in GetAttributeOrNull, so an adapter declared on a base
            // designer type also applies. The first attribute returned wins.
            ScriptAdapterAttribute attr = ((ScriptAdapterAttribute[])designerProjectItem.DesignerType.GetCustomAttributes(typeof(ScriptAdapterAttribute), true)).FirstOrDefault();
            if (attr == null)
            {
                adaptedType = null;
                return false;
            }
            else
            {
                adaptedType = attr.AdapterType;
                return true;
            }
        }

        /// <summary>
        /// Generate Screen Indexer Extensions
        /// </summary>
        /// <param name="screenName"></param>
        /// <param name="redundantNames"></param>
        /// <param name="tabSpacer"></param>
        /// <returns></returns>
        private string GetScreenRedundantNamesSourceCode(string screenName, string[] redundantNames, string tabSpacer)
        {
            // The CodeDOM output is split on Environment.NewLine, and every line, including a
            // trailing empty one, is prefixed with tabSpacer. On Windows, "a\r\nb" with a tab
            // gives "\ta\r\n\tb".
            string sourceCode = GenerateScreenInstanceIndexerCode(screenName, redundantNames);

            IEnumerable<string> indentedLines = sourceCode
                .Split(new[] { Environment.NewLine }, StringSplitOptions.None)
                .Select(line => tabSpacer + line);

            return string.Join(Environment.NewLine, indentedLines);
        }

        /// <summary>
        /// Generates the screen instance indexer source code using CodeDOM
        /// </summary>
        /// <param name="screenName"></param>
        /// <param name="redundantNames"></param>
        /// <returns></returns>
        private string GenerateScreenInstanceIndexerCode(string screenName, string[] redundantNames)
        {
            var indexerCodeGenerator = new ScreenInstanceIndexerCodeGenerator();
            CodeTypeDeclaration indexerType = indexerCodeGenerator.Generate(screenName, redundantNames);

            // Renders only the type declaration as C# text, using default generator options.
            var codeProvider = (CSharpCodeProvider)CodeDomProvider.CreateProvider("CSharp");
            var stringWriter = new StringWriter();
            codeProvider.GenerateCodeFromType(indexerType, stringWriter, new CodeGeneratorOptions());

            return stringWriter.ToString();
        }
        
		/// <summary>
		/// Sets the imports.
		/// </summary>
		/// <param name="sb"></param>
		private void SetImportsInProject(StringBuilder sb)
		{
			// Hashtable enumeration order is unspecified, and each namespace is inserted at
			// position 0. The final order of the using lines is therefore the reverse of
			// enumeration and not predictable, but all of them precede the text already at the
			// top.
			foreach (
				string nameSpace in 
				from DictionaryEntry entry in this.importsHashTable
				select (string) entry.Value)
			{
				sb.Insert(0, "using " + nameSpace + ";\n");
			}
		}

        private void SetDebug(StringBuilder sb)
        {
            // Emits an assembly-level DebuggableAttribute spread over four lines joined by
            // Environment.NewLine. It is the first text in the template, because
            // AssembleGlobalsContent puts #Debug# before the namespace.
            sb.Replace("#Debug#", "[assembly: DebuggableAttribute(DebuggableAttribute.DebuggingModes.Default |" + Environment.NewLine +
            "```````````````````DebuggableAttribute.DebuggingModes.DisableOptimizations |" + Environment.NewLine +
            "```````````````````DebuggableAttribute.DebuggingModes.IgnoreSymbolStoreSequencePoints |" + Environment.NewLine +
            "```````````````````DebuggableAttribute.DebuggingModes.EnableEditAndContinue)]");
            sb.Replace("#DebugUsing#", "using System.Diagnostics;");
            sb.Replace("#DebugDefine#", "DEBUG");
        }

        /// <summary>
        /// Sets the enable exporter boolean
        /// </summary>
        /// <param name="sb"></param>
        private void SetEnableExporter(StringBuilder sb)
        {
            // WinCE targets get no EnableExporter field. Every other target gets it set to true.
            sb.Replace("#EnableExporter#", (target.Id == Core.Api.Platform.TargetPlatform.WinCE) ? "" : "private static readonly bool EnableExporter = true;");
        }

        /// <summary>
        /// Set the project revision
        /// </summary>
        /// <param name="sb"></param>
        private void SetProjectRevision(StringBuilder sb)
        {
            // Resolves the lazy project manager and writes the project's revision through its
            // ToString.
            sb.Replace("#ProjectRevision#", projectManager.Value.Project.ProjectRevision.ToString());
        }

        private string AssembleGlobalsContent()
        {
            // The same namespace also prefixes the indexer class names in SetOutputDevices.
            string rampUp = GetRampUpNamespace();
            string runTimeVersionChecker;

			// Only WinCE targets get a version-check block. It loads an assembly by name and calls
			// CheckVersion inside a try with an empty catch, so a failure there does not stop the
			// generated Main.
			if (target.Id != Core.Api.Platform.TargetPlatform.WinCE)
				runTimeVersionChecker = "";
			else
				runTimeVersionChecker = "try" + Environment.NewLine + 
					"{ Peldevio.ApplicationFramework.Tools.ICheckRunTimeVersion Test; Test = (Peldevio.ApplicationFramework.Tools.ICheckRunTimeVersion) " + Environment.NewLine +
					"\tSystem.Reflection.Assembly.Load(\"Ignition.Tools.IgnitionCE45WinCeV1\"); " + Environment.NewLine +
					"Test.CheckVersion(); } catch {}";

            // Two different enum types are compared through their int values. The bool text
            // becomes the literal true or false.
            string isVentrixPanel = ((int)projectManager.Value.Project.Terminal.PanelTypeGroup == (int)TerminalGroup.Ventrix).ToString().ToLowerInvariant();
            string globals = "#Debug#" + Environment.NewLine;
            string isProductionMode = (projectManager.Value.Project.IsProductionMode).ToString().ToLowerInvariant();
			// Format slots: {0} namespace, {1} version check, {2} working-folder definition, {3}
			// working-folder call, {4} appHost statement, {5} and {6} the two flags. Literal
			// braces in the template are doubled, and an undoubled brace added here makes Format
			// throw FormatException. #ProductVersionString# is left for SetProductVersion to
			// replace.
			string result = globals + string.Format(@"
namespace {0} 
{{
    // GENERATED CODE

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using Peldevio.ApplicationFramework.Tools;
	using Peldevio.ApplicationFramework.Tools.ProjectManager;
	using Peldevio.ApplicationFramework.Tools.ScreenNavigationDesigner;
	using Peldevio.ApplicationFramework.Common.Serialization;
	using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
	using Peldevio.ApplicationFramework.Common.Runtime;
	using Peldevio.ApplicationFramework.Common.Runtime.Device;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Interfaces.Runtime;
    using Peldevio.ApplicationFramework.Interfaces.Screen;
	using Peldevio.ApplicationFramework.Interfaces.Runtime.Device;
	using System.Reflection;
	using Peldevio.ApplicationFramework.Storage.Settings;

	{2}

	// generate main
	public sealed class CeDynamicMain
	{{
		private static ApplicationHost appHost;
		private static readonly bool isVentrixPanel = {5};
		private static readonly bool isInProductionEnvironment = {6};

		[STAThread]
		static void Main(String[] args)
		{{
            {1}
			{3}
			{4}
			SelfTestManager.SelfTestManagerInstance.ShowTestScreen();
			ApplicationSetup.LoadAndShow();
		}}
	}}

	public class ProductProperties
	{{
        public static string ProductVersionString
		{{
			get
			{{
				#ProductVersionString#
			}}
		}}
	}}
}}
", rampUp, runTimeVersionChecker, SetWorkingFolderDefinition, SetWorkingFolderCall, ApplicationHost, isVentrixPanel, isProductionMode);
			return result;
		}
		
		private string GetRampUpNamespace()
		{
			// Only Windows gets the plain namespace. Every other target id, WinCE included, gets
			// the .Device namespace.
			if (target.Id == Core.Api.Platform.TargetPlatform.Windows)
				return "Peldevio.ApplicationFramework.Generated";

			return "Peldevio.ApplicationFramework.Generated.Device";
		}

    	private bool CultureHasMatchingLCID(CultureInfo culture)
	    {
		    // Reads the systemSettings field, which holds the same value as SystemSettings.
		    return culture.LCID == systemSettings.RegionLCID;
	    }

        #endregion
    }
}
