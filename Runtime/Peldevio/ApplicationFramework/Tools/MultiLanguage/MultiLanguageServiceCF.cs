/*
 * Manages the application's active display language and the keyboard setup tied to it. The current
 * language index comes from an attached IMultiLanguageServer, and designer texts, system texts and
 * text IDs are loaded from files in the startup folder for that language. When the server reports
 * a new LanguageIndex, OnLanguageChanged is queued asynchronously. It hides the on-screen
 * keyboard, applies the keyboard layout, reloads the text caches, reapplies the language to
 * components and open screens, and raises LanguageChanged. On Windows CE, IME and registry changes
 * may need a reboot; the chosen index and layout are then kept in a temporary XML file, which
 * ReadStartupLanguage and ApplyStartupLanguage pick up at the next start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Api.GlobalReference;
using Core.Api.Lifecycle;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Microsoft.Win32;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;
using log4net;


namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public partial class MultiLanguageServiceCF : IMultiLanguageServiceCF, IStartup
    {
        /// <summary>
        /// Stored in the startup folder through CurrentLanguageInfoFile. UpdateKeyboardLayout
        /// writes it after a successful IME change, ReadStartupLanguage reads it, and
        /// ApplyStartupLanguage deletes it once no reboot is pending.
        /// </summary>
        private const string TemporaryLanguageInfoFileName = "TemporaryLanguageInfo.xml";

        /// <summary>
        /// These three names define the temporary file's shape: a LanguageInfo root with Index and
        /// KeyboardName attributes. SaveTemporaryLanguageInfo and
        /// GetAttributeFromTemporaryLanguageInfo must use the same names, or saved values will not
        /// be found.
        /// </summary>
        private const string RootElementName = "LanguageInfo";
        private const string IndexAttributeName = "Index";
        private const string KeyboardLayoutAttributeName = "KeyboardName";

        /// <summary>
        /// Used when no server is attached or its LanguageIndex cannot be converted;
        /// GetIndexFromName separately returns a literal 0 for unknown names.
        /// </summary>
        private const int DefaultLanguageIndex = 0;

        /// <summary>
        /// Filled by LoadLanguage for the current language and cleared when the language name is
        /// empty; the same instances live for the whole service lifetime.
        /// </summary>
        private readonly TextsFileCache textsFileCache;
        private readonly SystemTextsFileCache systemTextsFileCache;

        /// <summary>
        /// Resolved lazily, so the global reference service is first requested when UpdateScreens
        /// runs, not during construction.
        /// </summary>
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;

        /// <summary>
        /// Evaluated once on first use from the English text-ID file and then cached for the
        /// service lifetime, whatever the current language.
        /// </summary>
        private readonly LazyCF<bool> isTextIDEnabled;

        /// <summary>
        /// Backing delegates for the explicitly implemented IMultiLanguageServiceCF events.
        /// </summary>
        private EventHandler languageChanged;
        private EventHandler languagesChanged;

        private IMultiLanguageServer multiLanguageServer;
        private MultiLanguageSerializer multiLanguageSerializer;
        private static readonly ILog Log = LogManager.GetLogger(typeof(MultiLanguageServiceCF));

        /// <summary>
        /// Replaced by a new lazy wrapper on every LoadLanguage, so the text-ID file for a language
        /// is read only when GetTextIDs or GetTextFromTextID first runs after the switch.
        /// </summary>
        private LazyCF<TextIDsFileCache> textIDsFileCache;
        /// <summary>
        /// Holds a UTC timestamp, set only through UpdateCurrentLanguageSetTime.
        /// </summary>
        private DateTime currentLanguageSetTime;

        /// <summary>
        /// Stays false until IStartup.Run; TryChangePreloadedIme receives it, so IME changes made
        /// before Run are told the application is not yet running.
        /// </summary>
        private bool isRunning;

        public DateTime CurrentLanguageSetTime
        {
            get { return currentLanguageSetTime; }
            private set { currentLanguageSetTime = value; }
        }

        /// <summary>
        /// Created on first access when none was assigned. GetPath takes its file name formats from
        /// here, so assigning another serializer changes where the texts files are looked up.
        /// </summary>
        public MultiLanguageSerializer MultiLanguageSerializer
        {
            get
            {
                if (multiLanguageSerializer == null)
                {
                    multiLanguageSerializer = new MultiLanguageSerializer();
                }

                return multiLanguageSerializer;
            }
            set { multiLanguageSerializer = value; }
        }

        /// <summary>
        /// No server is attached yet, so CurrentLanguage traces to GetName(0), then to an empty
        /// Languages list, then to an empty string. LoadLanguage therefore takes its empty-language
        /// branch: both caches are cleared, and the text-ID cache is bound to TextsCF.Culture's
        /// two-letter name.
        /// </summary>
        public MultiLanguageServiceCF()
        {
            textsFileCache = new TextsFileCache();
            systemTextsFileCache = new SystemTextsFileCache();

            globalReferenceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
            // Must run before LoadLanguage, because the empty-language branch reads
            // TextsCF.Culture to choose the text-ID file.
            TextsCF.Culture = MultiLanguageCFExtension.EnglishCulture;

            LoadLanguage();

            isRunning = false;
            isTextIDEnabled = new LazyCF<bool>(GetIsTextIDEnabled);
        }


        /// <summary>
        /// The setter maps a name to an index, and any unknown name maps to 0. It only writes the
        /// index to the server. Reloading happens later, when the server raises PropertyChanged for
        /// LanguageIndex. With languages A at 0 and B at 1 and A current, setting "B" writes
        /// LanguageIndex = 1 and stamps the time; setting "A" again returns early. With no server
        /// attached, the setter does nothing.
        /// </summary>
        protected virtual string CurrentLanguage
        {
            get { return GetName(CurrentLanguageIndex); }
            set
            {
                var index = GetIndexFromName(value);

                if (CurrentLanguageIndex == index)
                {
                    return;
                }

                if (MultiLanguageServer != null)
                {
                    MultiLanguageServer.LanguageIndex = index;
                    UpdateCurrentLanguageSetTime();
                }
            }
        }

        /// <summary>
        /// Both paths follow the current language; when no language resolves, they are empty
        /// strings (see GetPath).
        /// </summary>
        protected string DesignerTextsFilePath
        {
            get { return GetTextPath(CurrentLanguage); }
        }

        protected string SystemTextsFilePath
        {
            get { return GetSystemTextPath(CurrentLanguage); }
        }

        protected virtual string CurrentKeyboardLayoutName
        {
            get { return GetKeyboardLayoutName(CurrentLanguageIndex); }
        }

        protected virtual IKeyboardLayoutInfo CurrentKeyboardLayoutInfo
        {
            get { return GetKeyboardLayoutInfo(CurrentLanguageIndex); }
        }

        protected virtual bool CurrentLanguageWordWrapAdjust
        {
            get { return GetLanguageWordWrapAdjust(CurrentLanguageIndex); }
        }

        /// <summary>
        /// Handlers are removed from the previous server before the field is replaced, so a server
        /// that is set again does not get duplicate subscriptions. LanguagesChanged fires on every
        /// assignment, including null or the same instance.
        /// </summary>
        protected virtual IMultiLanguageServer MultiLanguageServer
        {
            get { return multiLanguageServer; }
            set
            {
                if (multiLanguageServer != null)
                {
                    multiLanguageServer.Languages.ListChanged -= OnLanguagesListChanged;
                    multiLanguageServer.ResourceItems.ListChanged -= OnResourceItemsListChanged;
                    multiLanguageServer.PropertyChanged -= MultiLanguageServerOnPropertyChanged;
                }

                multiLanguageServer = value;

                if (multiLanguageServer != null)
                {
                    multiLanguageServer.Languages.ListChanged += OnLanguagesListChanged;
                    multiLanguageServer.ResourceItems.ListChanged += OnResourceItemsListChanged;
                    multiLanguageServer.PropertyChanged += MultiLanguageServerOnPropertyChanged;
                }

                FireLanguagesChanged();
            }
        }

        /// <summary>
        /// Only a LanguageIndex change reloads anything. The work is queued through
        /// PeldevioApplication.InvokeAsynchronous rather than run inside the server's notification.
        /// </summary>
        private void MultiLanguageServerOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != nameof(IMultiLanguageServer.LanguageIndex))
            {
                return;
            }

            PeldevioApplication.InvokeAsynchronous(OnLanguageChanged);
        }

        /// <summary>
        /// Without a server, every read returns a new empty list, so items added to it are not
        /// kept; Languages below behaves the same way.
        /// </summary>
        protected virtual IResourceItemList<IDesignerResourceItem> ResourceItems
        {
            get
            {
                if (MultiLanguageServer == null)
                {
                    return new ResourceItemList<DesignerResourceItem, IDesignerResourceItem>();
                }

                return MultiLanguageServer.ResourceItems;
            }
        }

        protected virtual IExtendedBindingList<ILanguageInfo> Languages
        {
            get
            {
                if (MultiLanguageServer == null)
                {
                    return new ExtendedBindingList<ILanguageInfo>();
                }

                return MultiLanguageServer.Languages;
            }
        }

        /// <summary>
        /// Convert.ToInt16 accepts any convertible value. Only InvalidCastException falls back to
        /// the default index, so a value outside the Int16 range raises an OverflowException that
        /// leaves this getter.
        /// </summary>
        private int CurrentLanguageIndex
        {
            get
            {
                if (MultiLanguageServer == null)
                {
                    return DefaultLanguageIndex;
                }

                try
                {
                    return Convert.ToInt16(MultiLanguageServer.LanguageIndex);
                }
                catch (InvalidCastException)
                {
                }

                return DefaultLanguageIndex;
            }
        }

        private bool IsRunning
        {
            get { return isRunning; }
            set { isRunning = value; }
        }

        /// <summary>
        /// Callers use this as the moment of the last language switch; it is refreshed by the
        /// CurrentLanguage setter and by TryChangeLanguageKeyboard.
        /// </summary>
        public void UpdateCurrentLanguageSetTime()
        {
            CurrentLanguageSetTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Reads the first font link of the current layout, splits it on commas and returns the
        /// second field unchanged. For example, "file.ttf,FaceName" gives "FaceName", and
        /// "file.ttf, FaceName" keeps the leading space. It returns empty when there are no links
        /// or the first link has no comma.
        /// </summary>
        public string GetCurrentFont()
        {
            IKeyboardLayoutInfo currentKeyboardLayoutInfo = CurrentKeyboardLayoutInfo;
            if (currentKeyboardLayoutInfo.FontLinks.Count <= 0)
            {
                return String.Empty;
            }
            var fontLink = currentKeyboardLayoutInfo.FontLinks[0].Split(',');
            if (fontLink.Length < 2)
            {
                return String.Empty;
            }
            return fontLink[1];
        }

        #region Methods

        /// <summary>
        /// Reloads the file caches for whatever language the server currently points at.
        /// </summary>
        protected virtual void LoadLanguage()
        {
            LoadLanguage(CurrentLanguage);
        }

        protected virtual void FireLanguageChanged()
        {
            if (languageChanged != null)
            {
                languageChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void FireLanguagesChanged()
        {
            if (languagesChanged != null)
            {
                languagesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Save and Load are empty hooks here; the interface methods route to them, so only
        /// overrides give them behaviour.
        /// </summary>
        protected virtual void Save(string folderPath)
        {
        }

        protected virtual void Load(string folderPath)
        {
        }

        /// <summary>
        /// Inserts or updates by designer, object and property. An existing item keeps its identity
        /// and only receives the new CurrentValue. A server must be attached, because the insert
        /// branch uses MultiLanguageServer.ResourceItems directly.
        /// </summary>
        protected virtual void AddResourceItem(IDesignerResourceItem designerResourceItem)
        {
            var existingResourceItem = FindResourceItem(designerResourceItem.DesignerName, designerResourceItem.ObjectName, designerResourceItem.PropertyName);

            if (existingResourceItem == null)
            {
                MultiLanguageServer.ResourceItems.Add(designerResourceItem);
                return;
            }

            existingResourceItem.CurrentValue = designerResourceItem.CurrentValue;
        }

        /// <summary>
        /// With no server, this returns null before checking any arguments. An empty propertyName
        /// is accepted. When an item already exists, it is returned as is, and the passed value is
        /// not applied to it.
        /// </summary>
        protected virtual IDesignerResourceItem AddResourceItem(string designerName, string objectName, string propertyName, object value)
        {
            if (MultiLanguageServer == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(designerName))
            {
                throw new ArgumentNullException(nameof(designerName));
            }

            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException(nameof(objectName));
            }

            var resourceItem = FindResourceItem(designerName, objectName, propertyName);
            if (resourceItem != null)
            {
                return resourceItem;
            }

            // The new item's reference value is normalised before it enters the list, so the
            // stored ReferenceValue already carries carriage returns before newlines.
            resourceItem = GetDesignerResourceItem(designerName, objectName, propertyName, value);
            AddCarriageReturnBeforeNewLine(resourceItem);
            AddResourceItem(resourceItem);

            return resourceItem;
        }

        protected virtual IDesignerResourceItem GetDesignerResourceItem(string designerName, string objectName, string propertyName, object value)
        {
            return new DesignerResourceItem
            {
                DesignerName = designerName,
                ObjectName = objectName,
                PropertyName = propertyName,
                ReferenceValue = value
            };
        }

        /// <summary>
        /// Property names are compared with ==, so a null property matches only items whose
        /// PropertyName is null.
        /// </summary>
        protected virtual IDesignerResourceItem FindResourceItem(string designerName, string objectName, string property)
        {
            var resourceItems = FindResourceItems(designerName, objectName);
            if (resourceItems == null)
            {
                return null;
            }

            return resourceItems.FirstOrDefault(x => x.PropertyName == property);
        }

        /// <summary>
        /// Returns null rather than an empty sequence without a server. The Where query is
        /// deferred, so each enumeration reads the live ResourceItems list.
        /// </summary>
        protected virtual IEnumerable<IDesignerResourceItem> FindResourceItems(string designerName, string objectName)
        {
            if (MultiLanguageServer == null)
            {
                return null;
            }

            return MultiLanguageServer.ResourceItems.Where(x => x.DesignerName == designerName && x.ObjectName == objectName);
        }

        /// <summary>
        /// The typed list holds IDesignerResourceItem, so removal goes through the non-generic
        /// IList in order to accept any IResourceItem.
        /// </summary>
        protected virtual void RemoveResourceItem(IResourceItem resourceItem)
        {
            if (resourceItem == null || MultiLanguageServer == null)
            {
                return;
            }

            ((IList)MultiLanguageServer.ResourceItems).Remove(resourceItem);
        }

        /// <summary>
        /// A missing item gives null, which the overload above ignores.
        /// </summary>
        protected virtual void RemoveResourceItem(string designerName, string objectName, string propertyName)
        {
            if (string.IsNullOrEmpty(designerName))
            {
                throw new ArgumentNullException(nameof(designerName));
            }

            if (string.IsNullOrEmpty(objectName))
            {
                throw new ArgumentNullException(nameof(objectName));
            }

            var resourceItem = FindResourceItem(designerName, objectName, propertyName);
            RemoveResourceItem(resourceItem);
        }

        protected virtual void RemoveAllResourceItems(string designerName, string objectName)
        {
            if (MultiLanguageServer == null)
            {
                return;
            }

            // ToList takes a snapshot first, so removing items does not change the collection
            // while it is being enumerated.
            var itemsToRemove = MultiLanguageServer.ResourceItems
                .Where(x => x.DesignerName == designerName && x.ObjectName == objectName)
                .ToList();

            foreach (var resourceItem in itemsToRemove)
            {
                MultiLanguageServer.ResourceItems.Remove(resourceItem);
            }
        }

        /// <summary>
        /// Removes the items of one designer and object whose property is not listed. An empty
        /// array removes all of that pair's items, while a null array fails the condition for every
        /// item and removes nothing. The interface member always routes to this overload.
        /// </summary>
        protected virtual void RemoveAllResourceItems(string designerName, string objectName, params string[] propertiesToExclude)
        {
            if (MultiLanguageServer == null)
            {
                return;
            }

            var itemsToRemove = MultiLanguageServer.ResourceItems
                .Where(x => x.DesignerName == designerName
                            && x.ObjectName == objectName
                            && propertiesToExclude != null
                            && !propertiesToExclude.Contains(x.PropertyName))
                .ToList();

            foreach (var resourceItem in itemsToRemove)
            {
                MultiLanguageServer.ResourceItems.Remove(resourceItem);
            }
        }

        protected Dictionary<string, string> GetTexts(Type type)
        {
            return textsFileCache.GetTextsForType(type);
        }

        protected virtual Dictionary<string, string> GetSystemTexts()
        {
            return systemTextsFileCache.GetSystemTexts();
        }

        /// <summary>
        /// Reading Value triggers the deferred load of the current language's text-ID file on first
        /// use.
        /// </summary>
        protected virtual Dictionary<string, string> GetTextIDs()
        {
            return textIDsFileCache.Value.GetTextIDs();
        }

        /// <summary>
        /// The ID is looked up by its decimal string, so 42 becomes the key "42". A miss returns
        /// defaultValue only when useDefaultValue is true, otherwise an empty string, never null.
        /// </summary>
        protected virtual string GetTextFromTextID(uint textID, bool useDefaultValue, string defaultValue)
        {
            string text;
            if (textIDsFileCache.Value.GetTextIDs().TryGetValue(textID.ToString(), out text))
            {
                return text;
            }

            if (useDefaultValue)
            {
                return defaultValue;
            }

            return string.Empty;
        }

        /// <summary>
        /// Base versions return new empty collections; derived classes supply real content.
        /// </summary>
        protected virtual IResourceItemList<IResourceItem> GetSystemResourceItemsFromAssemblies()
        {
            return new ResourceItemList<ResourceItem, IResourceItem>();
        }

        protected virtual IExtendedBindingList<ILanguageInfo> CreateLanguageList()
        {
            return new ExtendedBindingList<ILanguageInfo>();
        }

        protected virtual bool IsTextIDEnabled()
        {
            return isTextIDEnabled.Value;
        }

        /// <summary>
        /// Once running, later IME changes pass true to TryChangePreloadedIme.
        /// </summary>
        protected virtual void Run()
        {
            IsRunning = true;
        }

        /// <summary>
        /// An empty name clears both caches and ties text IDs to the culture's two-letter name.
        /// Otherwise both text files are loaded for that name now, while the text-ID file is only
        /// bound lazily to the same name.
        /// </summary>
        private void LoadLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                textsFileCache.Clear();
                systemTextsFileCache.Clear();
                textIDsFileCache = new LazyCF<TextIDsFileCache>(() => GetTextIDFileCache(TextsCF.Culture.TwoLetterISOLanguageName));

                return;
            }

            var textsFilePath = GetTextPath(language);
            var systemTextsFilePath = GetSystemTextPath(language);

            textsFileCache.LoadResources(language, textsFilePath);
            systemTextsFileCache.LoadResources(language, systemTextsFilePath);
            textIDsFileCache = new LazyCF<TextIDsFileCache>(() => GetTextIDFileCache(language));
        }

        /// <summary>
        /// Builds a new cache on every call; GetIsTextIDEnabled calls it directly for "en",
        /// separately from textIDsFileCache.
        /// </summary>
        private TextIDsFileCache GetTextIDFileCache(string language)
        {
            var newTextIDsFileCache = new TextIDsFileCache();
            var textIDsFilePath = GetTextIDPath(language);
            newTextIDsFileCache.LoadResources(language, textIDsFilePath);
            return newTextIDsFileCache;
        }

        private string GetTextPath(string value)
        {
            return GetPath<DesignerResourceItem>(value);
        }

        private string GetSystemTextPath(string value)
        {
            return GetPath<ResourceItem>(value);
        }

        private string GetTextIDPath(string value)
        {
            return GetPath<TextIDResourceItem>(value);
        }

        /// <summary>
        /// The serializer's per-type format gets the language name at {0} and is joined to the
        /// startup folder. For example, a format "T_{0}.xml" with language "de" gives StartupPath
        /// joined with "T_de.xml". An empty name gives an empty path.
        /// </summary>
        private string GetPath<T>(string value) where T : ResourceItem
        {
            if (String.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var fileName = String.Format(MultiLanguageSerializer.GetFileNameFormat<T>(), value);
            return Path.Combine(PeldevioApplication.StartupPath, fileName);
        }

        /// <summary>
        /// Both outputs stay false off Windows CE, when the index has no layout, or when the IME
        /// already matches. A successful change persists the index and layout name and sets
        /// layoutChanged. A refused change sets rebootNeeded.
        /// </summary>
        private void UpdateKeyboardLayout(int index, out bool rebootNeeded, out bool layoutChanged)
        {
            layoutChanged = false;
            rebootNeeded = false;

            var keyboardType = Environment.OSVersion.Platform;
            if (keyboardType != PlatformID.WinCE)
            {
                return;
            }

            var keyboardLayoutInfo = GetKeyboardLayoutInfo(index);
            if (keyboardLayoutInfo == null)
            {
                return;
            }

            var keyboardHelper = KeyboardHelperFactory.KeyboardHelper;
            if (!keyboardHelper.IsChangeOfPreloadedImeNeeded(keyboardLayoutInfo))
            {
                return;
            }

            var changed = keyboardHelper.TryChangePreloadedIme(keyboardLayoutInfo, IsRunning);

            if (changed)
            {
                // Written before returning, so the next start can restore this index and layout
                // through ReadStartupLanguage.
                SaveTemporaryLanguageInfo(index, keyboardLayoutInfo.Name);

                layoutChanged = true;

                return;
            }

            rebootNeeded = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// The order matters: the keyboard is hidden and focus moved first, then the layout
        /// applied, then the caches reloaded. SetDirty and LanguageChanged subscribers therefore
        /// run only after the new language's files are loaded.
        /// </summary>
        private void OnLanguageChanged()
        {
            UpdateSystemControls();
            HandleKeyboardLayout();
            LoadLanguage();
            SetDirty();
            FireLanguageChanged();
        }

        /// <summary>
        /// Skipped in design mode. GetServiceSafe may yield no screen manager, and a missing main
        /// screen also ends the method quietly.
        /// </summary>
        private void UpdateSystemControls()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            KeyboardHelperFactory.KeyboardHelper.HideKeyboard();

            IScreenManager screenManager = ServiceContainerCF.GetServiceSafe<IScreenManager>();

            if (screenManager == null)
            {
                return;
            }

            if (screenManager.MainScreen == null)
            {
                return;
            }

            screenManager.MainScreen.Focus();
        }

        /// <summary>
        /// Only Windows CE has an on-screen keyboard layout to switch here.
        /// </summary>
        private void HandleKeyboardLayout()
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                return;
            }

            var keyboardLayoutInfo = GetKeyboardLayoutInfo(CurrentLanguageIndex);
            SetWindowsOnScreenKeyboardLayout(keyboardLayoutInfo);
        }

        /// <summary>
        /// Empty hook; derived classes may react to resource item list changes.
        /// </summary>
        protected virtual void OnResourceItemsListChanged(object sender, ListChangedEventArgs e)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Copies the modified keys file into the folder of each installed IME.
        /// Called upon application startup.
        /// </summary>
        private void FixKeyboardIMEs()
        {
            // Any layout that throws clears this flag, and the source file is deleted only when
            // every copy succeeded. A partial failure therefore leaves the file for another
            // attempt at the next start.
            var success = true;

            if (!PeldevioApplication.IsWinCEPlatform)
            {
                return;
            }

            var modifiedKeysFileName = Path.Combine(ApplicationConstantsCF.OnScreenKeyboardDriverFolder, ApplicationConstantsCF.ModifiedKeysFileName);
            if (!File.Exists(modifiedKeysFileName))
            {
                return;
            }

            // With no layouts, the file is kept and nothing is copied.
            if (!KeyboardHelperFactory.KeyboardHelper.KeyboardLayouts.Any())
            {
                Log.Debug("No keyboard techniques present - looks like this is the simulation");
                return;
            }

            foreach (var keyboardLayoutInfo in KeyboardHelperFactory.KeyboardHelper.KeyboardLayouts)
            {
                try
                {
                    Log.Debug($"Checking keyboard technique {keyboardLayoutInfo.Name}");
                    if (!keyboardLayoutInfo.HasIme)
                    {
                        continue;
                    }

                    string iMEFileName = FindIMEFileName(keyboardLayoutInfo);
                    if (string.IsNullOrEmpty(iMEFileName))
                    {
                        continue;
                    }

                    string iMEPath = FindIMEPath(iMEFileName);
                    if (string.IsNullOrEmpty(iMEPath))
                    {
                        continue;
                    }

                    var destinationFileName = Path.Combine(iMEPath, ApplicationConstantsCF.ModifiedKeysFileName);
                    // The attributes are reset so an existing read-only target can be overwritten
                    // by the copy below.
                    if (File.Exists(destinationFileName))
                    {
                        File.SetAttributes(destinationFileName, FileAttributes.Normal);
                    }
                    File.Copy(modifiedKeysFileName, destinationFileName, true);

                    Log.Info("Ime dir found: " + iMEFileName);
                }
                catch (Exception ex)
                {
                    Log.Error($"Failed to copy ModifiedKeys files for techniques {keyboardLayoutInfo.Name}: {ex.Message}", ex);
                    success = false;
                }
            }

            if (success)
            {
                File.Delete(modifiedKeysFileName);
            }
        }

        /// <summary>
        /// Looks under HKLM's input Locales key for a subkey named after the IME. It returns empty
        /// when that key is absent, and null when its "ime file" value is missing or not a string.
        /// The caller treats both as no path.
        /// </summary>
        private string FindIMEPath(string iMEFileName)
        {
            const string keyboardLocation = @"SOFTWARE\Microsoft\input\Locales\";
            var subKeyName = keyboardLocation + iMEFileName;

            using (var subKey = Registry.LocalMachine.OpenSubKey(subKeyName))
            {
                if (subKey == null)
                {
                    return string.Empty;
                }

                return subKey.GetValue("ime file", null) as string;
            }
        }

        /// <summary>
        /// Picks the first dependent file whose name ends in "ime", ignoring case, and strips
        /// folder and extension. For example, "\Windows\abc.ime" gives "abc", which FindIMEPath
        /// uses as the registry subkey name.
        /// </summary>
        private string FindIMEFileName(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            var dependentFiles = keyboardLayoutInfo.DependentFiles;

            if (!dependentFiles.Any())
            {
                return string.Empty;
            }

            var iMEFile = dependentFiles.FirstOrDefault(x => x.EndsWith("ime", StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(iMEFile))
            {
                return Path.GetFileNameWithoutExtension(iMEFile);
            }

            return string.Empty;
        }

        /// <summary>
        /// Skipped in design mode. Non-screen components are refreshed first, then open screens.
        /// </summary>
        private void SetDirty()
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            UpdateScreens();
            UpdateSupportedMultiLanguageObjects();
        }

        /// <summary>
        /// Uses GetService, not GetServiceSafe, so a screen manager is expected here. Screens
        /// disposed while the loop runs are skipped by catching ObjectDisposedException.
        /// </summary>
        private void UpdateSupportedMultiLanguageObjects()
        {
            var screenManager = ServiceContainerCF.GetService<IScreenManager>();
            var screens = screenManager.OpenScreens.OfType<ISupportMultiLanguage>();

            foreach (var screen in screens)
            {
                try
                {
                    screen.ApplyLanguage();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private void UpdateScreens()
        {
            // Screens are excluded so they are handled only by UpdateSupportedMultiLanguageObjects
            // and not updated twice.
            var components = globalReferenceService.Value.GetObjects<ISupportMultiLanguage>(true).Where(x => !(x is IScreen));
            foreach (var screen in components)
            {
                screen.ApplyLanguage();
            }
        }

        /// <summary>
        /// Matches the exact name and returns the language's Index property, not its list position;
        /// an unknown name gives 0.
        /// </summary>
        private int GetIndexFromName(string name)
        {
            foreach (var language in Languages)
            {
                if (language.Name != name)
                {
                    continue;
                }

                return language.Index;
            }

            return 0;
        }

        /// <summary>
        /// Changes the keyboard input method and layout required by the designated language
        /// and switches to that language.
        /// </summary>
        /// <param name="languageIndex">The index of the language.</param>
        /// <param name="restartRequired">Set when the keyboard change takes effect only after a restart.</param>
        /// <returns>False if the input method could not be changed.</returns>
        internal bool TryChangeLanguageKeyboard(int languageIndex, out bool restartRequired)
        {
            // In design mode, all keyboard handling is skipped. On Windows CE, a registry update
            // ORs into restartRequired, and any needed restart returns true before the language
            // change is queued. In CE simulation, an IME language shows a warning but still
            // switches.
            restartRequired = false;

            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                var keyboardLayoutInfo = GetKeyboardLayoutInfo(languageIndex);

                if (Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    if (keyboardLayoutInfo.HasIme)
                    {
                        bool imeChangeFailed;
                        // The positional outs map UpdateKeyboardLayout's rebootNeeded into
                        // imeChangeFailed and its layoutChanged into restartRequired.
                        UpdateKeyboardLayout(languageIndex, out imeChangeFailed, out restartRequired);

                        if (imeChangeFailed)
                        {
                            return false;
                        }
                    }

                    var registryUpdated = UniscribeHelperCF.UpdateRegistry(keyboardLayoutInfo);
                    restartRequired |= registryUpdated;

                    if (restartRequired)
                    {
                        return true;
                    }
                }

                if (PeldevioApplication.IsInCESimulationMode && keyboardLayoutInfo.HasIme)
                {
                    ShowMessageBoxAboutInvalidSimulationMode();
                }
            }

            // The server's LanguageIndex is not written here; only the timestamp is set and
            // OnLanguageChanged is queued.
            UpdateCurrentLanguageSetTime();
            PeldevioApplication.InvokeAsynchronous(OnLanguageChanged);

            return true;
        }

        private void ShowMessageBoxAboutInvalidSimulationMode()
        {
            var messageBoxService = ServiceContainerCF.GetService<IMessageBoxServiceCF>();
            if (null == messageBoxService)
            {
                return;
            }

            messageBoxService.Show(TextsCF.NoKeyboardLayoutChangeInSimulationMode,
                TextsCF.ThisIsNotValidSimulationMode,
                PeldevioMessageBoxButtons.Ok,
                PeldevioMessageBoxIcon.Attention | PeldevioMessageBoxIcon.FlashWindow,
                PeldevioDialogResult.Ok);
        }

        /// <summary>
        /// This and the next two lookups return an empty or false value when the index has no
        /// available language; GetKeyboardLayoutInfo falls back to the default layout.
        /// </summary>
        private string GetName(int index)
        {
            var languageInfo = GetLanguageInfo(index);
            return languageInfo != null
                ? languageInfo.Name
                : String.Empty;
        }

        private string GetKeyboardLayoutName(int index)
        {
            var languageInfo = GetLanguageInfo(index);
            return languageInfo != null
                ? languageInfo.KeyboardLayoutName
                : String.Empty;
        }

        private IKeyboardLayoutInfo GetKeyboardLayoutInfo(int index)
        {
            var languageInfo = GetLanguageInfo(index);
            if (languageInfo == null)
            {
                return KeyboardHelperFactory.DefaultLayout;
            }

            return KeyboardHelperFactory.KeyboardHelper.GetKeyboardLayout(languageInfo.KeyboardLayoutName);
        }

        private bool GetLanguageWordWrapAdjust(int index)
        {
            var languageInfo = GetLanguageInfo(index);
            return languageInfo != null && languageInfo.WordWrapAdjust;
        }

        /// <summary>
        /// Matches the Index property, not list position. At runtime, a language with UseInRuntime
        /// false gives null even when it exists.
        /// </summary>
        private ILanguageInfo GetLanguageInfo(int index)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                // In DesignMode, all saved languages are available
                return Languages.FirstOrDefault(x => x.Index == index);
            }

            // In RunMode, only the languages which are activated for Runtime are available for use
            return Languages.FirstOrDefault(x => x.UseInRuntime && x.Index == index);
        }

        #endregion

        #region IMultiLanguageServiceCF Members

        /// <summary>
        /// Every interface member forwards to a protected virtual member, so overrides in derived
        /// classes also apply to interface callers.
        /// </summary>
        IMultiLanguageServer IMultiLanguageServiceCF.MultiLanguageServer
        {
            get { return MultiLanguageServer; }
            set { MultiLanguageServer = value; }
        }

        string IMultiLanguageServiceCF.CurrentLanguage
        {
            get
            {
                return CurrentLanguage;
            }
            set { CurrentLanguage = value; }
        }

        string IMultiLanguageServiceCF.CurrentKeyboardLayoutName
        {
            get { return CurrentKeyboardLayoutName; }
        }

        IKeyboardLayoutInfo IMultiLanguageServiceCF.CurrentKeyboardLayoutInfo
        {
            get { return CurrentKeyboardLayoutInfo; }
        }

        bool IMultiLanguageServiceCF.CurrentLanguageWordWrapAdjust
        {
            get { return CurrentLanguageWordWrapAdjust; }
        }

        IResourceItemList<IDesignerResourceItem> IMultiLanguageServiceCF.ResourceItems
        {
            get { return ResourceItems; }
        }

        IExtendedBindingList<ILanguageInfo> IMultiLanguageServiceCF.Languages
        {
            get { return Languages; }
        }

        int IMultiLanguageServiceCF.CurrentLanguageIndex
        {
            get { return CurrentLanguageIndex; }
        }

        event EventHandler IMultiLanguageServiceCF.LanguageChanged
        {
            add { languageChanged += value; }
            remove { languageChanged -= value; }
        }

        event EventHandler IMultiLanguageServiceCF.LanguagesChanged
        {
            add { languagesChanged += value; }
            remove { languagesChanged -= value; }
        }

        Dictionary<string, string> IMultiLanguageServiceCF.GetTexts(Type type)
        {
            return GetTexts(type);
        }

        void IMultiLanguageServiceCF.AddResourceItem(IDesignerResourceItem designerResourceItem)
        {
            AddResourceItem(designerResourceItem);
        }

        IDesignerResourceItem IMultiLanguageServiceCF.AddResourceItem(string designerName, string objectName, string propertyName, object value)
        {
            return AddResourceItem(designerName, objectName, propertyName, value);
        }

        IDesignerResourceItem IMultiLanguageServiceCF.FindResourceItem(string designerName, string objectName, string propertyName)
        {
            return FindResourceItem(designerName, objectName, propertyName);
        }

        void IMultiLanguageServiceCF.RemoveResourceItem(IResourceItem resourceItem)
        {
            RemoveResourceItem(resourceItem);
        }

        void IMultiLanguageServiceCF.RemoveResourceItem(string designerName, string objectName, string propertyName)
        {
            RemoveResourceItem(designerName, objectName, propertyName);
        }

        void IMultiLanguageServiceCF.RemoveAllResourceItems(string designerName, string objectName, params string[] propertiesToExclude)
        {
            RemoveAllResourceItems(designerName, objectName, propertiesToExclude);
        }

        void IMultiLanguageServiceCF.Save(string folderPath)
        {
            Save(folderPath);
        }

        void IMultiLanguageServiceCF.Load(string folderPath)
        {
            Load(folderPath);
        }

        IExtendedBindingList<ILanguageInfo> IMultiLanguageServiceCF.CreateLanguageList()
        {
            return CreateLanguageList();
        }

        string IMultiLanguageServiceCF.GetCurrentFont()
        {
            return GetCurrentFont();
        }

        Dictionary<string, string> IMultiLanguageServiceCF.GetSystemTexts()
        {
            return GetSystemTexts();
        }

        string IMultiLanguageServiceCF.GetTextFromTextID(uint textID, bool useDefaultValue, string defaultValue)
        {
            return GetTextFromTextID(textID, useDefaultValue, defaultValue);
        }

        IResourceItemList<IResourceItem> IMultiLanguageServiceCF.GetSystemResourceItemsFromAssemblies()
        {
            return GetSystemResourceItemsFromAssemblies();
        }

        IEnumerable<IDesignerResourceItem> IMultiLanguageServiceCF.FindResourceItems(string designerName, string objectName)
        {
            return FindResourceItems(designerName, objectName);
        }

        object IMultiLanguageServiceCF.GetCurrentValueFromTextID(uint textID)
        {
            return GetCurrentValueFromTextID(textID);
        }

        object IMultiLanguageServiceCF.GetReferenceValueFromTextID(uint textID)
        {
            return GetReferenceValueFromTextID(textID);
        }

        bool IMultiLanguageServiceCF.IsTextIDEnabled()
        {
            return IsTextIDEnabled();
        }

        #endregion

        /// <summary>
        /// Startup work here is only the IME fix; IStartup.Run then marks the service as running.
        /// </summary>
        void IStartup.Init()
        {
            FixKeyboardIMEs();
        }

        void IStartup.Run()
        {
            Run();
        }

        /// <summary>
        /// True when the English text-ID file yields at least one entry.
        /// </summary>
        private bool GetIsTextIDEnabled()
        {
            return GetTextIDFileCache("en").GetTextIDs().Any();
        }

        private string CurrentLanguageInfoFile
        {
            get { return Path.Combine(PeldevioApplication.StartupPath, TemporaryLanguageInfoFileName); }
        }

        private void SetWindowsOnScreenKeyboardLayout(IKeyboardLayoutInfo keyboardLayoutInfo)
        {
            KeyboardHelperFactory.KeyboardHelper.SetWindowsOnScreenKeyboardLayout(keyboardLayoutInfo);
        }

        /// <summary>
        /// The layout comes from the startup info, or from its index when none is given. A needed
        /// IME change forces a reboot whatever TryChangePreloadedIme returns. The on-screen layout
        /// is always set. Without a reboot, the temporary file is deleted, and a valid language is
        /// loaded and applied to components. Open screens and the server index are not touched
        /// here. The same object is returned with RebootRequired set.
        /// </summary>
        internal StartupLanguageInfo ApplyStartupLanguage(StartupLanguageInfo startupLanguageInfo)
        {
            var rebootNeeded = false;

            var info = startupLanguageInfo.KeyboardLayoutInfo ?? GetKeyboardLayoutInfo(startupLanguageInfo.LanguageIndex);

            if (KeyboardHelperFactory.KeyboardHelper.IsChangeOfPreloadedImeNeeded(info))
            {
                KeyboardHelperFactory.KeyboardHelper.TryChangePreloadedIme(info, false);
                rebootNeeded = true;
            }

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                var hasWindowsKeyboard = UniscribeHelperCF.UpdateRegistry(info);
                if (hasWindowsKeyboard)
                {
                    rebootNeeded = true;
                }
            }

            SetWindowsOnScreenKeyboardLayout(info);

            if (!rebootNeeded)
            {
                DeleteTemporaryLanguageInfo();

                if (startupLanguageInfo.IsValid)
                {
                    var language = GetName(startupLanguageInfo.LanguageIndex);
                    LoadLanguage(language);
                    UpdateScreens();
                }
            }

            startupLanguageInfo.RebootRequired = rebootNeeded;

            return startupLanguageInfo;
        }

        /// <summary>
        /// Returns null when the file or its Index is missing. Int32.Parse throws for a non-numeric
        /// Index. A missing layout name is passed to GetKeyboardLayout as an empty string. The file
        /// is opened once for each attribute.
        /// </summary>
        internal StartupLanguageInfo ReadStartupLanguage()
        {
            var languageIndex = GetLanguageIndexFromTemporaryLanguageInfo();
            if (!languageIndex.HasValue)
            {
                return null;
            }

            var index = languageIndex.Value;
            var keyboardLayoutInfoName = GetKeyboardLayoutFromTemporaryLanguageInfo();
            var keyboardLayoutInfo = KeyboardHelperFactory.KeyboardHelper.GetKeyboardLayout(keyboardLayoutInfoName);

            var startupLanguageInfo = new StartupLanguageInfo
            {
                LanguageIndex = index,
                KeyboardLayoutInfo = keyboardLayoutInfo
            };

            return startupLanguageInfo;
        }

        /// <summary>
        /// Overwrites any earlier file; only the index and layout name are kept.
        /// </summary>
        private void SaveTemporaryLanguageInfo(int languageIndex, string keyboardLayoutName)
        {
            var rootElement = new XElement(RootElementName);

            rootElement.Add(new XAttribute(IndexAttributeName, languageIndex.ToString()));
            rootElement.Add(new XAttribute(KeyboardLayoutAttributeName, keyboardLayoutName));

            var document = new XDocument(rootElement);
            document.Save(CurrentLanguageInfoFile);
        }

        /// <summary>
        /// Returns null for a missing file, root or attribute; XDocument.Load throws for malformed
        /// XML.
        /// </summary>
        private XAttribute GetAttributeFromTemporaryLanguageInfo(string name)
        {
            if (!File.Exists(CurrentLanguageInfoFile))
            {
                return null;
            }

            var document = XDocument.Load(CurrentLanguageInfoFile);
            if (document == null)
            {
                return null;
            }

            var element = document.Element(XName.Get(RootElementName));
            if (element == null)
            {
                return null;
            }

            var attribute = element.Attribute(name);
            return attribute;
        }

        private int? GetLanguageIndexFromTemporaryLanguageInfo()
        {
            var attribute = GetAttributeFromTemporaryLanguageInfo(IndexAttributeName);

            if (attribute == null || String.IsNullOrEmpty(attribute.Value))
            {
                return null;
            }

            return Int32.Parse(attribute.Value);
        }

        private string GetKeyboardLayoutFromTemporaryLanguageInfo()
        {
            var attribute = GetAttributeFromTemporaryLanguageInfo(KeyboardLayoutAttributeName);

            if (attribute == null || String.IsNullOrEmpty(attribute.Value))
            {
                return String.Empty;
            }

            return attribute.Value;
        }

        private void DeleteTemporaryLanguageInfo()
        {
            if (File.Exists(CurrentLanguageInfoFile))
            {
                File.Delete(CurrentLanguageInfoFile);
            }
        }

        /// <summary>
        /// Returns null without a server. An unknown ID returns the formatted TextIdNotFound text,
        /// not null, so a miss cannot be detected by a null check; the reference-value variant
        /// below works the same way.
        /// </summary>
        private object GetCurrentValueFromTextID(uint textID)
        {
            if (MultiLanguageServer == null)
            {
                return null;
            }

            var resourceItem = MultiLanguageServer.TextIDResourceItems.FirstOrDefault(x => x.TextID == textID);

            if (resourceItem != null)
            {
                return resourceItem.CurrentValue;
            }
            return String.Format(TextsCF.TextIdNotFound, textID);
        }

        private object GetReferenceValueFromTextID(uint textID)
        {
            if (MultiLanguageServer == null)
            {
                return null;
            }

            var resourceItem = MultiLanguageServer.TextIDResourceItems.FirstOrDefault(x => x.TextID == textID);

            if (resourceItem != null)
            {
                return resourceItem.ReferenceValue;
            }
            return String.Format(TextsCF.TextIdNotFound, textID);
        }

        /// <summary>
        /// Only string reference values are rewritten; other values are left as they are.
        /// </summary>
        private void AddCarriageReturnBeforeNewLine(IResourceItem resourceItem)
        {
            var value = resourceItem.ReferenceValue as string;

            if (value != null)
            {
                resourceItem.ReferenceValue = value.AddCarriageReturnBeforeNewLine();
            }
        }

        /// <summary>
        /// Relays any change of the server's language list to LanguagesChanged subscribers.
        /// </summary>
        private void OnLanguagesListChanged(object sender, ListChangedEventArgs e)
        {
            FireLanguagesChanged();
        }
    }
}
