using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The languages of the project, the current language and the translated texts of the screens and the system.
    /// </summary>
    public interface IMultiLanguageServiceCF
    {
        /// <summary>
        /// Occurs when the current language changed.
        /// </summary>
        event EventHandler LanguageChanged;

        /// <summary>
        /// Occurs when the list of languages changed.
        /// </summary>
        event EventHandler LanguagesChanged;

        /// <summary>
        /// The project's language settings.
        /// </summary>
        IMultiLanguageServer MultiLanguageServer { get; set; }

        /// <summary>
        /// The name of the current language.
        /// </summary>
        string CurrentLanguage { get; set; }

        /// <summary>
        /// The index of the current language.
        /// </summary>
        int CurrentLanguageIndex { get; }

        /// <summary>
        /// The name of the keyboard layout of the current language.
        /// </summary>
        string CurrentKeyboardLayoutName { get; }

        /// <summary>
        /// The keyboard layout of the current language.
        /// </summary>
        IKeyboardLayoutInfo CurrentKeyboardLayoutInfo { get; }

        /// <summary>
        /// Whether word wrapping is adjusted for the current language.
        /// </summary>
        bool CurrentLanguageWordWrapAdjust { get; }

        /// <summary>
        /// The translated texts of the screens.
        /// </summary>
        IResourceItemList<IDesignerResourceItem> ResourceItems { get; }

        /// <summary>
        /// The languages of the project.
        /// </summary>
        IExtendedBindingList<ILanguageInfo> Languages { get; }

        /// <summary>
        /// Returns the texts of the given type in the current language, by name.
        /// </summary>
        Dictionary<string, string> GetTexts(Type type);

        /// <summary>
        /// Returns the system texts in the current language, by name.
        /// </summary>
        Dictionary<string, string> GetSystemTexts();

        /// <summary>
        /// Adds a translated text.
        /// </summary>
        void AddResourceItem(IDesignerResourceItem designerResourceItem);

        /// <summary>
        /// Adds a translated text for a property of an object of a screen.
        /// </summary>
        IDesignerResourceItem AddResourceItem(string designerName, string objectName, string propertyName, object value);

        /// <summary>
        /// Returns the translated text of a property of an object of a screen, or null.
        /// </summary>
        IDesignerResourceItem FindResourceItem(string designerName, string objectName, string propertyName);

        /// <summary>
        /// Returns the translated texts of an object of a screen.
        /// </summary>
        IEnumerable<IDesignerResourceItem> FindResourceItems(string designerName, string objectName);

        /// <summary>
        /// Removes a translated text.
        /// </summary>
        void RemoveResourceItem(IResourceItem resourceItem);

        /// <summary>
        /// Removes the translated text of a property of an object of a screen.
        /// </summary>
        void RemoveResourceItem(string designerName, string objectName, string propertyName);

        /// <summary>
        /// Removes the translated texts of an object of a screen, but for the given properties.
        /// </summary>
        void RemoveAllResourceItems(string designerName, string objectName, params string[] propertiesToExclude);

        /// <summary>
        /// Saves the texts to the given folder.
        /// </summary>
        void Save(string folderPath);

        /// <summary>
        /// Loads the texts from the given folder.
        /// </summary>
        void Load(string folderPath);

        /// <summary>
        /// Creates a new list of languages.
        /// </summary>
        IExtendedBindingList<ILanguageInfo> CreateLanguageList();

        /// <summary>
        /// Returns the font of the current language.
        /// </summary>
        string GetCurrentFont();

        /// <summary>
        /// Returns the text of a text ID in the current language; <paramref name="defaultValue"/> where it has none and <paramref name="useDefaultValue"/> is set.
        /// </summary>
        string GetTextFromTextID(uint textID, bool useDefaultValue, string defaultValue);

        /// <summary>
        /// Returns the system texts of the loaded assemblies.
        /// </summary>
        IResourceItemList<IResourceItem> GetSystemResourceItemsFromAssemblies();

        /// <summary>
        /// Returns the value of a text ID in the current language.
        /// </summary>
        object GetCurrentValueFromTextID(uint textID);

        /// <summary>
        /// Returns the value of a text ID in the reference language.
        /// </summary>
        object GetReferenceValueFromTextID(uint textID);

        /// <summary>
        /// Whether the project uses text IDs.
        /// </summary>
        bool IsTextIDEnabled();

        /// <summary>
        /// When the current language was last set (UTC); screens translate again when it is later
        /// than their last translation.
        /// </summary>
        DateTime CurrentLanguageSetTime { get; }

        /// <summary>
        /// Marks the current language as set now.
        /// </summary>
        void UpdateCurrentLanguageSetTime();
    }
}
