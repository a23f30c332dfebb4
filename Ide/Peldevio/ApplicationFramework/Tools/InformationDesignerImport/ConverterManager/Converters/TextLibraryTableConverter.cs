/*
 * Turns a text library table element into either a message group in the project's message library
 * or a new language entry. DoConvert reads the Derivative flag into languageSpecificTextLibrary to
 * pick the branch. AllChildrenConverted reads the same field once the children are done, to decide
 * whether CreateHardcodedMessage runs. The non-derivative path resets MessageItemConverters and
 * the group first, so state from an earlier table does not carry over.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter(@"Textlibrarytable")]
    public partial class TextLibraryTableConverter : ConverterBase
    {
        /// <summary>
        /// Keyed by int and kept in ascending key order; a fresh instance is created each time a
        /// non-derivative table is converted.
        /// </summary>
        internal SortedDictionary<int, MessageItemCoverterContainer> MessageItemConverters { get; set; }
        public string LanguageName { get; set; }

        private bool languageSpecificTextLibrary;
        private MessageGroup messageLibraryGroup;

        protected override void DoConvert()
        {
            languageSpecificTextLibrary = GetValueAsBool(ElementNames.Derivative);
            if (languageSpecificTextLibrary == false)
            {
                MessageItemConverters = new SortedDictionary<int, MessageItemCoverterContainer>();
                // Stays null on a monochrome source panel, because CreateMessageGroup is only
                // called for non-monochrome panels.
                messageLibraryGroup = null;
                if (InformationDesignerImportService.SourcePanelIsMonochrome == false)
                {
                    LanguageName = string.Empty;
                    CreateMessageGroup();
                }                
            }
            else
            {
                if (GetValueAsBool(ElementNames.ReferenceLibrary) && InformationDesignerImportService.SourcePanelIsMonochrome)
                {
                    // This early return, and the one for the default tag below, also skip
                    // base.DoConvert at the end of the method.
                    return;
                }
                LanguageName = GetValue(ElementNames.Tag);
                if (LanguageName.CompareTo(Texts.TextsIde.Property_TextLibraryDefaultTag) == 0)
                {
                    return;
                }
                LanguageName = NameCreationHelper.ConvertAndRemoveIllegalCharactersInName(LanguageName);
                bool success = false;
                while (!success)
                {
                    try
                    {
                        // Add throws ArgumentException on a duplicate key, so each clash appends
                        // an underscore and retries. With "German" already present, the loop tries
                        // "German_", then "German__", until a name is free; other
                        // ArgumentExceptions are rethrown.
                        ConverterManager.ConverterRepository.MultiLanguageTextLibrary.Add(LanguageName, new Dictionary<string, string>());
                        success = true;
                    }
                    catch (System.ArgumentException exception)
                    {
                        if (exception.Message.Equals(@"An item with the same key has already been added."))
                        {
                            LanguageName += "_";
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                // The language is registered only after its name is unique in
                // MultiLanguageTextLibrary, so both hold the same final name. The project guid is
                // set only when both a project manager and a project exist.
                var languageInfo = Core.Api.Service.ServiceContainerCF.GetService<IMultiLanguageServiceIde>().AddLanguage(LanguageName);
                var projectManager = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IProjectManager>();
                if (projectManager != null && projectManager.Project != null)
                {
                    languageInfo.ProjectGuid = projectManager.Project.Guid;
                }
            }

            base.DoConvert();
        }

        protected override void AllChildrenConverted()
        {
            if (languageSpecificTextLibrary == false)
            {
                CreateHardcodedMessage();
            }
            base.AllChildrenConverted();
        }

        private void CreateMessageGroup()
        {
            var messageLibrary = NameCreationHelper.GetMessageLibrary(ProjectManager);
            messageLibraryGroup = CreateMessageGroup(GetValue(ElementNames.Name));
            messageLibrary.Groups.Add(messageLibraryGroup);
        }

        private MessageGroup CreateMessageGroup(string messageGroupBaseName)
        {
            string validName = NameCreationHelper.GetValidTextLibraryGroupName(ConverterManager, messageGroupBaseName);
            // The table's Index element is mapped to the validated name, not to the base name.
            ConverterManager.ConverterRepository.MessageLibaryIndexToNameDictionary.Add(GetValueAsInt(ElementNames.Index), validName);
            var newMessageLibraryGroup = new MessageGroup();
            newMessageLibraryGroup.Name = validName;

            // A log entry is written only when validation changed the name.
            if (validName != messageGroupBaseName)
            {
                ConverterManager.ImportLogger.LogInformation(string.Format(Texts.TextsIde.MessageLibraryGroupRenamed, messageGroupBaseName, validName));
            }
            return newMessageLibraryGroup;
        }
    }
}
