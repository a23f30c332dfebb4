using JetBrains.Annotations;
using log4net;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic
{
    /// <summary>
    /// Base class for XmlMergeCommands for files we read as XmlFiles
    /// and which use the XElements:IObject base class
    /// </summary>
    public abstract partial class XmlBasicCommand
    {
        /// <summary>
        /// Created on first use, so the logger is only resolved when an error is actually written.
        /// </summary>
        private static readonly Lazy<ILog> Log = new Lazy<ILog>(() => LogManager.GetLogger(typeof(XmlBasicCommand)));

        private readonly IXmlBasicExtractor _xmlExtractor;
        private readonly IXmlBasicSettings _settings;

        [ImportingConstructor]
        protected XmlBasicCommand(IXmlBasicExtractor xmlExtractor, IXmlBasicSettings settings)
        {
            _xmlExtractor = xmlExtractor;
            _settings = settings;
        }

        protected abstract IList<Lazy<XName>> NonConflictingAttributes { get; }
        protected abstract string CollectionPropertyName { get; }
        protected abstract string IXElementName { get; }

        public virtual MergeResult Execute()
        {
            // Must run before any extractor query, because every collection lookup searches for
            // elements named after this property.
            _xmlExtractor.SetCollectionPropertyName(CollectionPropertyName);

            var mergeResult = new MergeResult();
            try
            {
                // Both files exist: the template is always passed on; extension items are either
                // dropped or merged into it.
                if (_settings.ExtensionXml != null && _settings.TemplateXml != null)
                {
                    // When extension items are to be removed, the template is added unchanged and
                    // the extension is left to the removal hook.
                    if (_settings.RemoveAllExtensionItems)
                    {
                        AddFileToMerge(_settings.TemplateXml, mergeResult);
                        MergeRemovingExtensionItems(mergeResult);
                    }
                    else
                    {
                        MergeExistingItems(mergeResult);
                    }
                }
                else if (_settings.ExtensionXml != null)
                {
                    // The template is already known to be null here, so this assertion only guards
                    // against the branch order changing.
                    Assert.IsFalse(_settings.TemplateXml != null, IX_ElementConstants.AssertMsgExtensionNotExist);
                    if (_settings.RemoveAllExtensionItems)
                    {
                        MergeRemovingExtensionItems(mergeResult);
                    }
                    else
                    {
                        MergeOnlyTemplateExists(mergeResult);
                    }
                }
                else if (_settings.TemplateXml != null)
                {
                    Assert.IsFalse(_settings.ExtensionXml != null, IX_ElementConstants.AssertMsgExtensionNotExist);
                    AddFileToMerge(_settings.TemplateXml, mergeResult);
                }
            }
            catch (Exception ex)
            {
                var errorMessage = string.Format(ProjectMergeTextsIde.MergeXml_GeneralError, ex.Message, IXElementName);
                Log.Value.Error(errorMessage);
                mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error, errorMessage);
            }
            return mergeResult;
        }

        /// <summary>
        ///  Removes the template items from the collection of the extension file.
        ///  If the extension file still holds items or is an extension designer, it is
        ///  marked as extension and added to the files to be merged.
        /// </summary>
        protected virtual void MergeOnlyTemplateExists(MergeResult mergeResult)
        {
            // Removing the template items edits the extension document in place, and the later
            // checks see the document without them.
            var allTemplateElements = _xmlExtractor.GetAllTemplateCollectionItems(_settings.ExtensionXml.XmlFile);
            allTemplateElements.Remove();
            // The file is kept only if non-template items remain or its root is already marked as
            // extension; otherwise nothing is added for it.
            if (_xmlExtractor.GetAllCollectionItems(_settings.ExtensionXml.XmlFile).Any() || _xmlExtractor.IsExtensionDesigner(_settings.ExtensionXml.XmlFile))
            {
                _xmlExtractor.SetDesignerGuidToExtension(_settings.ExtensionXml.XmlFile);
                AddFileToMerge(_settings.ExtensionXml, mergeResult);
            }
        }

        /// <summary>
        ///  Removes the extension's own (non-template) items from the collection of the extension file.
        ///  Without a template file, the extension file is added to the files to be merged if template
        ///  items remain in it.
        /// </summary>
        protected virtual void MergeRemovingExtensionItems(MergeResult mergeResult)
        {
            _xmlExtractor.GetAllNonTemplateCollectionItems(_settings.ExtensionXml.XmlFile).ToList().Remove();
            if (_settings.TemplateXml == null && _xmlExtractor.GetAllCollectionItems(_settings.ExtensionXml.XmlFile).Any())
            {
                AddFileToMerge(_settings.ExtensionXml, mergeResult);
            }
        }

        /// <summary>
        /// Compare extension file collection (collection maybe empty) with template collection item by Name.
        /// </summary>
        protected virtual void MergeExistingItems(MergeResult mergeResult)
        {
            IEnumerable<XElement> allExtensionElements;
            // This query is lazy and is evaluated only after the template merge below; items moved
            // into the template in between are no longer under the extension collection.
            var allNonTemplateElementInExtension = _xmlExtractor.GetAllNonTemplateCollectionItems(_settings.ExtensionXml.XmlFile);

            // merge 'template' items from extension to template file
            allExtensionElements = _xmlExtractor.GetAllTemplateCollectionItems(_settings.ExtensionXml.XmlFile);
            // The template collection is created if it is missing, so extension template items
            // always have a parent to go into.
            AddExtensionChildrenOfTemplateToNewTemplate(
                allExtensionElements,
                _xmlExtractor.GetAllTemplateCollectionItems(_settings.TemplateXml.XmlFile),
                _xmlExtractor.GetCollectionElement(_settings.TemplateXml.XmlFile, true),
                mergeResult);

            // write merged template to file
            AddFileToMerge(_settings.TemplateXml, mergeResult);

            // add all items without Merge Id from extension to template
            AddExtensionItemsToTemplateCheckingForConflicts(allNonTemplateElementInExtension, mergeResult);
        }

        /// <summary>
        /// Adds the file to the list of files to be merged.
        /// </summary>
        /// <param name="file">The file to add.</param>
        /// <param name="mergeResult">The merge result.</param>
        protected virtual void AddFileToMerge(XmlFileInfo file, MergeResult mergeResult)
        {
            mergeResult.AddFileToMerge(file);
        }

        /// <summary>
        /// Iterates over all extension items and searches for a template item with the same name.
        /// Template items are merged recursively into the matching template item. Other items are
        /// added to the template parent unless an item with the same name exists there, which is
        /// reported as error.
        /// </summary>
        /// <param name="extensionProjSubtree">Defines the part of the extension project to be merged.</param>
        /// <param name="templateProjSubtree">Defines the part of the template project to be merged.</param>
        /// <param name="templateProjParentItem">Parent part of template project to merge.</param>
        /// <param name="mergeResult">The merge result.</param>
        protected virtual void AddExtensionChildrenOfTemplateToNewTemplate(IEnumerable<XElement> extensionProjSubtree,
            IEnumerable<XElement> templateProjSubtree,
            [NotNull] XElement templateProjParentItem,
            MergeResult mergeResult)
        {
            // Keyed by Name attribute, with missing names mapped to an empty string; if names are
            // duplicated, the last element wins.
            var existingGroupsInTemplate = new Dictionary<string, XElement>();

            templateProjSubtree
                .Each(xElem => existingGroupsInTemplate[_xmlExtractor.GetName(xElem)]
                = xElem);

            // Adding an extension element to the template moves it only when it has no parent.
            // Since it still belongs to the extension document, XLinq copies it, and the source
            // enumeration stays valid.
            foreach (var xElem in extensionProjSubtree)
            {
                MergeGroupElement(templateProjParentItem, xElem, existingGroupsInTemplate, mergeResult);
            }
        }

        private void MergeGroupElement(XElement templateProjParentItem, XElement extensionProjItem,
            Dictionary<string, XElement> existingGroupsInTemplate, [NotNull] MergeResult mergeResult)
        {
            // check if the extension group exists in template
            XElement templateElement = null;
            // Lookup is by Name only; template and non-template items share one key space.
            var name = _xmlExtractor.GetName(extensionProjItem);

            existingGroupsInTemplate.TryGetValue(name, out templateElement);

            // A non-template item that is new to the parent is added to it; one whose name is
            // already there is reported as a duplicate and not added.
            if (!_xmlExtractor.IsTemplateOrUnspecifiedElement(extensionProjItem))
            {
                // an item with the same name exists in template
                if (templateElement != null)
                {
                    mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error, string.Format(ProjectMergeTextsIde.MergeXml_DuplicateName, IXElementName, name));
                }
                else
                {
                    // the extension item will be added to template project
                    templateProjParentItem.Add(extensionProjItem);
                }
            }
            else
            {
                // 'template' item, add recursively all its items to the matching 'template' item.
                if (templateElement != null)
                {
                    AddExtensionChildrenOfTemplateToNewTemplate(extensionProjItem.Elements(),
                                                                templateElement.Elements(),
                                                                templateElement,
                                                                mergeResult);
                }
            }
        }

        /// <summary>
        /// Adds all non template items in the extension to the 
        /// template and marks them as conflict if they are incompatible with the template.
        /// </summary>
        /// <param name="allNonTemplateGroupsInExtension">All not merged non template items in extension.</param>
        /// <param name="mergeResult">The merge result.</param>
        [NotNull]
        protected virtual void AddExtensionItemsToTemplateCheckingForConflicts(IEnumerable<XElement> allNonTemplateGroupsInExtension, [NotNull] MergeResult mergeResult)
        {
            // Tracks extension items that clash on any attribute, so each is left out once even if
            // several attributes collide.
            var alteredElements = new HashSet<XElement>();
            var templateCollection = _xmlExtractor.GetCollectionElement(_settings.TemplateXml.XmlFile, true);
            // Each attribute is checked separately; an item conflicts if any one of its values
            // already exists in the template collection.
            foreach (var nonConflictingAttribute in NonConflictingAttributes)
            {
                var attribute = nonConflictingAttribute.Value;

                var existingItemsInTemplate = new HashSet<string>();
                // Values are read from the collection as it is now, so items added earlier by the
                // template merge count as existing. Missing attributes give null entries.
                existingItemsInTemplate.AddRange(_xmlExtractor.GetObjectAttributeValues(templateCollection.Elements(), attribute));

                // check if the any group in extension has the same name in template and mark the group as conflict
                foreach (var allNonTemplateGroupInExtension in allNonTemplateGroupsInExtension)
                {
                    // A missing attribute gives null; it matches only if some template item also
                    // lacks that attribute.
                    var name = _xmlExtractor.GetAttribteValue(allNonTemplateGroupInExtension, attribute);
                    if (existingItemsInTemplate.Contains(name))
                    {
                        mergeResult.AddMergeResultStatus(MergeResultStatusSeverity.Error, string.Format(ProjectMergeTextsIde.MergeXml_DuplicateName, IXElementName, name));
                        mergeResult.ConflictInfos.Add(new ConflictInfo(name, null, null, null, false));

                        if (!alteredElements.Contains(allNonTemplateGroupInExtension))
                        {
                            alteredElements.Add(allNonTemplateGroupInExtension);
                        }
                    }
                }
            }

            // all groups that are not conflicted will be added to the template project
            allNonTemplateGroupsInExtension
                .Except(alteredElements)
                .Each(xe => templateCollection.Add(xe));
        }

        private bool ContainsTemplateOrUnspecifiedElement(XElement extensionProjItem)
        {
            return extensionProjItem.Descendants().Any(IsTemplateOrUnspecified);
        }

        private bool IsTemplateOrUnspecified(XElement e)
        {
            return _xmlExtractor.IsTemplateOrUnspecifiedElement(e);
        }
    }
}
