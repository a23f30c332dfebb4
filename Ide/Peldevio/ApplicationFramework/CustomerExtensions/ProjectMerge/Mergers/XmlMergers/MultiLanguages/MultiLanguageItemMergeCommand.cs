/*
 * Merges extension items into the template multi-language XML and stores in the shared settings
 * the data the language-file merge reads. Execute processes three groups in turn, adding the
 * extension-only items to each template group and reporting as an error any extension item whose
 * name the template already has. Only new items from the common-resources and external-messages
 * groups add their names to ExtensionKeys. The supported languages are then read back from the
 * merged template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.Common;

using R = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages.MultiLanguageItemMergeCommand;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages
{
    [ExportMergeCommand(typeof(IMergeCommand), typeof(R), typeof(IMultiLanguagesCommand))]
    internal partial class MultiLanguageItemMergeCommand : IMultiLanguagesCommand
    {
        #region IMergeCommand

        private readonly IMultiLanguagesSettings settings;
        private readonly IMultiLanguagesExtractor extractor;

        [System.ComponentModel.Composition.ImportingConstructor]
        public MultiLanguageItemMergeCommand(IMultiLanguagesExtractor e, IMultiLanguagesSettings s)
        {
            this.settings = s;
            this.extractor = e;
        }

        public MergeResult Execute()
        {
            IEnumerable<XElement> allResources = default(IEnumerable<XElement>);

            var mergeResult = new MergeResult();

            // always is false here, so new languages are merged into the template but their names
            // do not enter ExtensionKeys.
            this.ExecuteByGroup(GROUP_ELEMENT_SUPPORTED_LANGUAGES, false, mergeResult);
            this.ExecuteByGroup(GROUP_ELEMENT_COMMON_RESOURCES, true, mergeResult);
            this.ExecuteByGroup(GROUP_ELEMENT_EXTERNAL_MESSAGES, true, mergeResult);

            // This is read after the merges above, so languages that exist only in the extension
            // are included.
            allResources = this.extractor.GetGroupItems(this.settings.TemplateMultiLanguagesFile.XmlFile, GROUP_ELEMENT_SUPPORTED_LANGUAGES);

            // Select is deferred, so the names are recomputed from allResources each time
            // SupportedLanguages is enumerated.
            this.settings.SupportedLanguages = allResources.Select(this.GetLanguageName);

            mergeResult.AddFileToMerge(this.settings.TemplateMultiLanguagesFile);

            return mergeResult;
        } 
        #endregion

        #region Private methods
        private void ExecuteByGroup(string groupElementName, bool always, MergeResult mergeResult)
        {
            // ToArray fixes the extension elements once, since they are filtered twice below.
            var extensionElements = this.extractor.GetGroupItems(this.settings.ExtensionMultiLanguagesFile.XmlFile, groupElementName)
                .Where(e => this.extractor.IsExtensionElement(e))
                .ToArray();
            var templateElements = this.extractor.GetGroupItems(this.settings.TemplateMultiLanguagesFile.XmlFile, groupElementName);
            var templateKeys = new HashSet<string>(templateElements.Select(e => this.extractor.GetItemName(e)));
            var overridedElements = extensionElements
                .Where(e => templateKeys.Contains(this.extractor.GetItemName(e)))
                .ToArray();
            // Except compares XElement by reference; this works because both sequences come from
            // the same array.
            var normalElements = extensionElements.Except(overridedElements).ToArray();

            if (always)
            {
                var newKeys = normalElements.Select(e => this.extractor.GetItemName(e));
                this.settings.ExtensionKeys.AddRange(newKeys);
            }
            if (overridedElements.Any())
            {
                var overridedElementNames = overridedElements.Select(e => this.extractor.GetItemName(e));
                // Only the first conflicting element is checked. If it is a text ID, every name
                // gets the prefix <Text Name=" so "A" is shown as <Text Name="A.
                if (this.extractor.IsTextId(overridedElements.First()))
                {
                    overridedElementNames = overridedElementNames.Select(s => @"<Text Name=""" + s);
                }
                mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error, ProjectMergeTextsIde.MultiLanguage_Conflict_In_MultiLanguage.CurrentCultureFormat(overridedElementNames.ToString(@"；")));
            }
            // Conflicting elements are left out, so the template's own items stay unchanged.
            this.extractor.AddItemsToGroup(this.settings.TemplateMultiLanguagesFile.XmlFile, groupElementName, normalElements);
        }

        private string GetLanguageName(XElement e)
        {
            return this.extractor.GetItemName(e);
        }
        #endregion
    }
}
