namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.ImportExport.Dialogs;

    /// <summary>
    /// Merges imported rows (property name to value) into a list of existing items: a row whose
    /// name no item has becomes a new item, a row whose name an item has is merged with it as the
    /// import mode, the default merge action or the user decides.
    /// </summary>
    public class ListManager<T>
    {
        public delegate MergeAction ValidateObjectDelegate(object item, out string message);

        private readonly MergeAction defaultMergeAction;
        private readonly MergeAction availableMergeOptions;

        public Func<string, string> m_GetValidName;
        public ValidateObjectDelegate m_ValidateObject;
        public Func<string, bool> m_IsValidName;
        public Func<Type, object> m_CreateNewObject;
        public GetFullNameDelegate m_GetFullNameFromProperties;
        public SetFullNameDelegate m_SetFullNameInProperties;
        public GetShortNameDelegate m_GetShortNameFromProperties;
        public SetShortNameDelegate m_SetShortNameInProperties;
        public ValidatePropertyDelegate m_ValidateProperties;
        public ClearPropertyValuesDelegate m_ClearPropertyValuesDelegate;

        public ListManager(MergeAction defaultMergeAction, MergeAction availableMergeOptions)
        {
            this.defaultMergeAction = defaultMergeAction;
            this.availableMergeOptions = availableMergeOptions;
        }

        /// <summary>
        /// Whether a row whose name an existing item has is put to the user.
        /// </summary>
        public bool ShowMergeConflictDialog { get; set; }

        /// <summary>
        /// The type new items are created as; T when not set.
        /// </summary>
        public Type TypeToImport { get; set; }

        public IList<T> ImportedItems { get; } = new List<T>();

        public IList<T> DeletedItems { get; } = new List<T>();

        public IList<T> SkippedItems { get; } = new List<T>();

        public List<string> Log { get; } = new List<string>();

        /// <summary>
        /// Imported names that were not valid, with the names the items got instead.
        /// </summary>
        public IDictionary<string, string> RemappedNames { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Resets the given properties of an item to their defaults before imported values are written.
        /// </summary>
        public void ClearPropertyValues(IEnumerable<PropertyDescriptor> propertyDescriptors, object importedObject)
        {
            foreach (var property in propertyDescriptors.Where(p => !p.IsReadOnly && p.CanResetValue(importedObject)))
            {
                property.ResetValue(importedObject);
            }
        }

        public void MergeLists(IList<T> existingItems, IList<Dictionary<string, string>> itemsToImport, ImportMode importMode, IImportTagsSettings importSettings)
        {
            var importedNames = new HashSet<string>();
            MergeAction actionForAll = MergeAction.Undecided;

            foreach (var row in itemsToImport)
            {
                var properties = new Dictionary<string, string>(row);
                string errorMessage = string.Empty;
                if (m_ValidateProperties != null && !m_ValidateProperties(ref properties, ref errorMessage, importSettings?.AutomaticImportRules))
                {
                    Log.Add(errorMessage);
                    continue;
                }

                string name = m_GetFullNameFromProperties(ref properties);
                if (string.IsNullOrEmpty(name))
                {
                    Log.Add(TextsIde.ErrorCouldNotCreateMapFor + string.Join(",", properties.Values));
                    continue;
                }

                importedNames.Add(name);
                T existingItem = existingItems.FirstOrDefault(item => name.Equals(GetName(item)));
                if (existingItem == null)
                {
                    AddNewItem(properties, name);
                    continue;
                }

                MergeAction action = actionForAll;
                string newName = null;
                if (action == MergeAction.Undecided)
                {
                    action = DecideMergeAction(importMode, name, out bool forAll, out newName);
                    if (forAll)
                    {
                        actionForAll = action;
                    }
                }

                if (action == MergeAction.Cancel)
                {
                    return;
                }

                if (action == MergeAction.Overwrite || action == MergeAction.Merge)
                {
                    // Overwrite clears the imported properties first; Merge only writes them.
                    SetProperties(existingItem, properties, action == MergeAction.Overwrite);
                    ImportedItems.Add(existingItem);
                }
                else if (action == MergeAction.Change)
                {
                    newName = string.IsNullOrEmpty(newName) ? m_GetValidName(name) : newName;
                    m_SetFullNameInProperties(ref properties, newName);
                    RemappedNames[name] = newName;
                    AddNewItem(properties, newName);
                }
                else
                {
                    SkippedItems.Add(existingItem);
                }
            }

            if (importSettings != null && importSettings.RemoveAllUnusedTags)
            {
                foreach (T item in existingItems.Where(item => !importedNames.Contains(GetName(item))))
                {
                    DeletedItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Append-only imports skip rows of existing names, updating imports overwrite them; other
        /// modes ask the user when the conflict dialog is on, else take the default merge action.
        /// </summary>
        private MergeAction DecideMergeAction(ImportMode importMode, string name, out bool forAll, out string newName)
        {
            forAll = false;
            newName = null;
            switch (importMode)
            {
                case ImportMode.AppendNew:
                    return MergeAction.Skip;
                case ImportMode.UpdateExisting:
                    return MergeAction.Overwrite;
            }

            if (ShowMergeConflictDialog)
            {
                return AskUser(name, out forAll, out newName);
            }

            return defaultMergeAction == MergeAction.Undecided || (availableMergeOptions & defaultMergeAction) == 0 ? MergeAction.Skip : defaultMergeAction;
        }

        /// <summary>
        /// The import's merge dialog: the user picks what becomes of the row (and may give a new
        /// name, or take the choice for all further rows); closing it stops the import.
        /// </summary>
        private MergeAction AskUser(string name, out bool forAll, out string newName)
        {
            return AskUser(name, m_GetValidName(name), out forAll, out newName);
        }

        private MergeAction AskUser(string name, string proposedName, out bool forAll, out string newName)
        {
            var viewModel = new ImportExportMergeViewModel
            {
                DialogTitle = TextsIde.SelectImportItemsDialog_WindowTitleItems,
                ImportedItem = name,
                ExistingItem = name,
                CurrentName = name,
                NewName = proposedName,
                PossibleMergeActions = availableMergeOptions,
                DefaultButton = defaultMergeAction,
            };
            Core.Api.Service.ServiceContainerCF.GetService<IMessageBoxServiceIde>().ShowWpfDialog(new ImportExportMergeDialog(viewModel), true, true);
            forAll = viewModel.ApplyForAllObjects;
            newName = viewModel.NewName;
            return viewModel.MergeDialogResult == MergeAction.None ? MergeAction.Cancel : viewModel.MergeDialogResult;
        }

        private void AddNewItem(Dictionary<string, string> properties, string name)
        {
            if (m_IsValidName != null && !m_IsValidName(name))
            {
                string validName = m_GetValidName(name);
                m_SetFullNameInProperties(ref properties, validName);
                RemappedNames[name] = validName;
            }

            var item = (T)m_CreateNewObject(TypeToImport ?? typeof(T));
            SetProperties(item, properties, true);
            if (m_ValidateObject != null && m_ValidateObject(item, out string message) == MergeAction.Skip)
            {
                Log.Add(message);
                return;
            }

            ImportedItems.Add(item);
        }

        /// <summary>
        /// Writes each imported value through the item's property of that name, converted from text.
        /// </summary>
        private void SetProperties(object item, Dictionary<string, string> properties, bool clearFirst)
        {
            PropertyDescriptorCollection descriptors = TypeDescriptor.GetProperties(item);
            var imported = properties
                .Select(value => new { Property = descriptors.Find(value.Key, true), Text = value.Value })
                .Where(x => x.Property != null && !x.Property.IsReadOnly)
                .ToList();
            if (clearFirst)
            {
                m_ClearPropertyValuesDelegate?.Invoke(imported.Select(x => x.Property).ToList(), item);
            }

            foreach (var value in imported)
            {
                try
                {
                    value.Property.SetValue(item, value.Property.Converter.ConvertFromInvariantString(value.Text));
                }
                catch (Exception ex)
                {
                    Log.Add(value.Property.Name + ": " + ex.Message);
                }
            }
        }

        private static string GetName(T item)
        {
            return TypeDescriptor.GetProperties(item)[Peldevio.ApplicationFramework.Common.Constants.Tags.Name]?.GetValue(item) as string;
        }

        private IDictionary<string, T> filledItems = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Whether the user took the last choice of <see cref="GetMergeAction"/> for all further items.
        /// </summary>
        public bool ApplyForAllObjects { get; private set; }

        /// <summary>
        /// Keeps the existing items by name (ignoring case) for the name clash questions that follow.
        /// </summary>
        public IDictionary<string, T> FillDictionary(IEnumerable<T> existingItems)
        {
            filledItems = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);
            foreach (T item in existingItems)
            {
                string name = GetName(item);
                if (name != null)
                {
                    filledItems[name] = item;
                }
            }

            return filledItems;
        }

        /// <summary>
        /// The item's name followed by the first number (from 1) that gives a name no existing item
        /// has; the name is written into the properties as the short name.
        /// </summary>
        public static string NextFreeName(Dictionary<string, string> properties, GetShortNameDelegate getShortName,
            SetShortNameDelegate setShortName, GetFullNameDelegate getFullName, IDictionary<string, T> existingItems)
        {
            string name = getShortName(ref properties) ?? getFullName(ref properties);
            for (int number = 1; ; number++)
            {
                string freeName = name + number;
                if (!existingItems.ContainsKey(freeName))
                {
                    setShortName(ref properties, freeName);
                    return freeName;
                }
            }
        }

        /// <summary>
        /// Asks the user what becomes of an item whose name an existing item has (the merge dialog
        /// proposes the next free name); a rename hands back the new name in <paramref name="name"/>.
        /// </summary>
        public MergeAction GetMergeAction(Dictionary<string, string> properties, ref string name)
        {
            string proposedName = NextFreeName(new Dictionary<string, string>(properties), m_GetShortNameFromProperties,
                m_SetShortNameInProperties, m_GetFullNameFromProperties, filledItems);
            MergeAction action = AskUser(name, proposedName, out bool forAll, out string newName);
            ApplyForAllObjects = forAll;
            if (action == MergeAction.Change)
            {
                name = string.IsNullOrEmpty(newName) ? proposedName : newName;
            }

            return action;
        }
    }
}
