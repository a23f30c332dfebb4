/*
 * Collects tag names referenced by the actions of a scheduler or data logger and adds the ones
 * missing from the project as new data items once the user agrees. AddUniqueTagNamesFromActions
 * gathers prefixed full names from each action's method info, and RemoveTagsPrefixFromDataItem
 * strips the root prefix from them. AddNewTagNamesToProjectAfterConfirmation drops names already
 * in the project or still containing the prefix, asks once, and then creates a system data item or
 * a plain GlobalDataItem for each name. Prefixes have to be stripped before adding, because names
 * that still contain the prefix are filtered out. Services are fetched lazily from
 * ServiceContainerCF and cached in fields.
 */
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DataLogger;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Scheduler;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportDesignerHelper
    {
        private ISystemTagServiceIde systemTagService;

        /// <summary>
        /// Resolved on first access and cached; if the container returns null, the lookup is
        /// repeated on the next access.
        /// </summary>
        private ISystemTagServiceIde SystemTagService
        {
            get
            {
                if (systemTagService == null)
                {
                    systemTagService = ServiceContainerCF.GetService<ISystemTagServiceIde>();
                }
                return systemTagService;
            }
        }

        private IOpcClientServiceIde opcClientService;

        private IOpcClientServiceIde OpcClientService
        {
            get
            {
                if (opcClientService == null)
                {
                    opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();
                }
                return opcClientService;
            }
        }

        private IMessageBoxServiceIde messageBox;

        /// <summary>
        /// Uses GetServiceSafe, unlike the other two lazy properties, and is protected so
        /// subclasses share the same cached instance.
        /// </summary>
        protected IMessageBoxServiceIde MessageBox
        {
            get
            {
                if (messageBox == null)
                {
                    messageBox = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                }

                return messageBox;
            }
        }

        /// <summary>
        /// Convenience overload that uses the default verification text and header from TextsIde.
        /// </summary>
        public void AddNewTagNamesToProjectAfterConfirmation(IList<string> tagNamesCandidatesToImport)
        {
            AddNewTagNamesToProjectAfterConfirmation(
                tagNamesCandidatesToImport,
                TextsIde.ImportDesignerTagsVerification,
                TextsIde.ImportDesignerTagsVerificationHeader);
        }

        public void AddNewTagNamesToProjectAfterConfirmation(
            IList<string> tagNamesCandidatesToImport,
            string addTagsVerification,
            string addTagsHeader)
        {
            IOpcClientServiceIde opcClientService = OpcClientService;
            IGlobalController controller = opcClientService.GlobalController;

            // Filtering happens before any dialog, so the user is not prompted when every
            // candidate already exists or is excluded.
            string[] newTagsToImport = FilterOutExistingTagsInProject(tagNamesCandidatesToImport, controller).ToArray();
            if (!newTagsToImport.Any())
            {
                return;
            }

            // One confirmation covers the whole batch; Yes is the default button, and any result
            // other than Yes leaves the project unchanged.
            if (MessageBox.Show(
                    addTagsVerification,
                    addTagsHeader,
                    PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question,
                    PeldevioDialogResult.Yes)
                != PeldevioDialogResult.Yes)
            {
                return;
            }

            foreach (string newTagName in newTagsToImport)
            {
                // A name matching a system tag's default name becomes a system data item instead,
                // so it is never also added as an ordinary GlobalDataItem.
                if (CreateSystemDataItemIfSystemTag(newTagName))
                {
                    continue;
                }

                IGlobalDataItem dataItem = new GlobalDataItem();
                dataItem.Name = newTagName;
                controller.AddDataItem(dataItem);
            }
        }

        /// <summary>
        /// Uses a case-sensitive == comparison and stops at the first matching system tag info;
        /// returns false if nothing matches, leaving creation to the caller.
        /// </summary>
        private bool CreateSystemDataItemIfSystemTag(string tagName)
        {
            foreach (ISystemTagInfo systemTagInfo in SystemTagService.SystemTagInfos)
            {
                if (tagName == SystemTagService.DefaultName(systemTagInfo))
                {
                    SystemTagService.CreateSystemDataItem(systemTagInfo);
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Remove existing names in local project and filter out names containing the tags prefix
        /// </summary>
        private IEnumerable<string> FilterOutExistingTagsInProject(
            IList<string> tagNamesCandidatesToImport,
            IGlobalController controller)
        {
            IEnumerable<string> newTagNames = DifferenceProjectAndImportTagNames(tagNamesCandidatesToImport, controller);
            // Any name that still contains the root prefix anywhere, not just at the start, is
            // excluded from import.
            return newTagNames.Where(tagName => !ContainsTagsPrefix(tagName));
        }

        private static bool ContainsTagsPrefix(string tagName)
        {
            const string tagsPrefix = Expression.RootNode;
            return tagName.Contains(tagsPrefix);
        }
        
        private IEnumerable<string> DifferenceProjectAndImportTagNames(IEnumerable<string> tagNamesCandidatesToImport, IGlobalController controller)
        {
            //project tag includes the GlobalTag and tags in structure types that defined by designer 
            ITag[] projectTags = controller.GetAllTags<ITag>(TagsPredicate.AllTags).ToArray();
            ITagTraverserIde traverser = ServiceContainerCF.GetService<ITagTraverserIde>();

            // Builds each tag's path from its parent path; a structured child contributes its
            // reference name and other children contribute their own name, for example parent
            // "Motor" and child "Speed" give "Motor\Speed".
            IEnumerable<string> projectTagNames = traverser.FlattenHierarchy<string>(projectTags,
                (tag, reference, child, parent) =>
                {
                    string sub = child.IsStructured ? reference.Name : child.Name;
                    return parent == null ? sub : $"{parent}\\{sub}";
                });

            // Except compares ignoring case, so "motor" matches an existing "Motor", and it also
            // removes duplicate candidates from the result.
            return tagNamesCandidatesToImport.Except(projectTagNames, System.StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Import tags does not have [Tags]\ prefix
        /// </summary>
        protected string RemoveTagsPrefixFromDataItem(string dataItem)
        {
            if (!HasTagsPrefix(dataItem))
            {
                return dataItem;
            }

            const string tagsPrefix = Expression.RootNode;
            // Skips the prefix plus one following separator character; for a prefix of length 6,
            // "xxxxxx\Tank" returns "Tank".
            return dataItem.Substring(tagsPrefix.Length + 1);
        }
        
        protected bool HasTagsPrefix(string dataItem)
        {
            const string tagsPrefix = Expression.RootNode;
            // Needs at least one character after the prefix and its separator, so the bare prefix
            // or the prefix plus one character counts as unprefixed; the separator character
            // itself is not checked.
            if (dataItem.StartsWith(tagsPrefix) && dataItem.Length > tagsPrefix.Length + 1)
            {
                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Returns a new list with the same order and count, and leaves the input list unchanged.
        /// </summary>
        public IList<string> RemoveTagsPrefixFromDataItem(IList<string> dataItems)
        {
            IList<string> resultedTags = new List<string>();
            string processedTag;

            foreach (string tagName in dataItems)
            {
                processedTag = RemoveTagsPrefixFromDataItem(tagName);
                resultedTags.Add(processedTag);
            }

            return resultedTags;
        }
        
        protected string GetFullName(IActionMethodInfo actionMethodInfo)
        {
            // Joins parent and object with a dot, for example parent "A" and object "B" give
            // "A.B"; an empty parent yields just the object name.
            if (string.IsNullOrEmpty(actionMethodInfo.ObjectParentName))
            {
                return actionMethodInfo.ObjectName;
            }
            return actionMethodInfo.ObjectParentName + "." + actionMethodInfo.ObjectName;
        }
        
        /// <summary>
        /// Inputs that are neither a Scheduler nor a DataLogger return the given list untouched.
        /// </summary>
        public IList<string> AddUniqueTagNamesFromActions(object designerObject, IList<string> tagNames)
        {
            if (designerObject is Scheduler.Scheduler scheduler)
            {
                return AddUniqueTagNamesFromActions(scheduler, tagNames);
            }

            return designerObject is DataLogger.DataLogger dataLogger ? AddUniqueTagNamesFromActions(dataLogger, tagNames) : tagNames;
        }
        
        /// <summary>
        /// The same list instance is passed through every job, so names collected from earlier jobs
        /// block duplicates from later ones.
        /// </summary>
        private IList<string> AddUniqueTagNamesFromActions(Scheduler.Scheduler schedulerToImportFrom, IList<string> tagNamesCandidatesToImport)
        {
            foreach (ISchedulerJob schedulerJob in schedulerToImportFrom.SchedulerJobs)
            {
                tagNamesCandidatesToImport = AddUniqueTagNamesFromObjectActions(schedulerJob, tagNamesCandidatesToImport);
            }

            return tagNamesCandidatesToImport;
        }
        
        private IList<string> AddUniqueTagNamesFromActions(DataLogger.DataLogger dataLoggerToImportFrom, IList<string> tagNamesCandidatesToImport)
        {
            return AddUniqueTagNamesFromObjectActions(dataLoggerToImportFrom, tagNamesCandidatesToImport);
        }
        
        private IList<string> AddUniqueTagNamesFromObjectActions(object designerObject, IList<string> tagNamesCandidatesToImport)
        {
            // With no action service registered, the candidates are returned as they are.
            IActionService actionService = ServiceContainerCF.GetService<IActionService>();
            if (actionService == null)
            {
                return tagNamesCandidatesToImport;
            }
            
            foreach (IAction action in actionService.GetFullActionList(designerObject))
            {
                IActionMethodInfo actionMethodInfo = action.ActionMethodInfo;
                if (actionMethodInfo == null)
                {
                    continue;
                }
                
                string fullName = GetFullName(actionMethodInfo);
                if (string.IsNullOrEmpty(fullName))
                {
                    continue;
                }

                // Only action targets that carry the tags prefix are treated as tags; the prefix
                // is kept here and removed later.
                if (!HasTagsPrefix(fullName))
                {
                    continue;
                }

                // Skips exact duplicates using the list's own Contains; the list is changed in
                // place, so the caller's list grows too.
                if (tagNamesCandidatesToImport.Contains(fullName))
                {
                    continue;
                }
                
                tagNamesCandidatesToImport.Add(fullName);
            }

            return tagNamesCandidatesToImport;
        }
    }
}
