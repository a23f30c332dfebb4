/*
 * Handles the two steps of a rename. NameShouldBeUpdated checks whether references to an old name
 * exist and asks the user whether to update them. UpdateNameByCrossReferences rewrites each found
 * reference to the new name. Both methods find references through the supplied delegate or, when
 * it is null, through GetExistingReferences filtered by the source full names. The update resolves
 * each reference's target object by its full name and rebinds it through rebinders chosen per
 * source name. After every reference is processed, it raises a change notification for each
 * designer project item it recorded.
 */
using Core.Api.CrossReference;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
    internal sealed class CrossReferenceRenameService : CrossReferenceEditServiceBase, ICrossReferenceRenameService
    {
        private readonly ILazy<IProjectItemFinder> projectItemFinder;
        private readonly ILazy<IGlobalReferenceService> globalReferenceService;
        private readonly ILazy<ICrossReferenceRebinderService> crossReferenceRebinderService;
        private readonly ILazy<IInformationProgressService> informationProgressService;
        private readonly ILazy<IProjectManager> projectManager;

        public CrossReferenceRenameService()
            : this(ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                   ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>(),
                   ServiceContainerCF.GetServiceLazy<ICrossReferenceRebinderService>(),
                   ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(),
                   ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                   ServiceContainerCF.GetServiceLazy<IInformationProgressService>(),
                   ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        /// <summary>
        /// crossReferenceService and messageBoxService go to the base class; the other five
        /// services are kept in this class's fields and read through Value when needed.
        /// </summary>
        public CrossReferenceRenameService(
            ILazy<IProjectItemFinder> projectItemFinder,
            ILazy<IGlobalReferenceService> globalReferenceService,
            ILazy<ICrossReferenceRebinderService> crossReferenceRebinderService,
            ILazy<ICrossReferenceService> crossReferenceService,
            ILazy<IProjectManager> projectManager,
            ILazy<IInformationProgressService> informationProgressService,
            ILazy<IMessageBoxServiceIde> messageBoxService)
            : base(crossReferenceService, messageBoxService)
        {
            this.projectItemFinder = projectItemFinder;
            this.globalReferenceService = globalReferenceService;
            this.crossReferenceRebinderService = crossReferenceRebinderService;
            this.informationProgressService = informationProgressService;
            this.projectManager = projectManager;
        }

        /// <summary>
        /// Returns true only when EnsureProjectSaved reports true, at least one reference to
        /// oldname is found, and the user answers Yes. Each of these checks can stop the method
        /// early with false.
        /// </summary>
        private bool NameShouldBeUpdated<T>(
            string oldname,
            Func<string, IEnumerable<ICrossReferenceItem>> findExistingReferences = null,
            params string[] sourceFullNamesFilter) where T : class, ICrossReferenceItem
        {
            // If the project wasnt saved - do nothing
            if (this.projectManager.Value.EnsureProjectSaved(null) == false)
            {
                return false;
            }

            // ToList<ICrossReferenceItem>() makes both branches yield a List<ICrossReferenceItem>,
            // so the result can be passed to the question dialog.
            var existingReferences = findExistingReferences == null ?
                                     GetExistingReferences<T>(oldname, sourceFullNamesFilter).ToList<ICrossReferenceItem>() :
                                     findExistingReferences(oldname).ToList();

            if (existingReferences.Any() == false)
            {
                return false;
            }

            // Ask the user
            var result = this.ShowUpdateReferenceQuestion(existingReferences);

            return result == PeldevioDialogResult.Yes;
        }

        /// <summary>
        /// Neither checks that the project is saved nor asks the user; those steps belong to
        /// NameShouldBeUpdated. Returns false only when no references are found, and true
        /// otherwise, even when no rebinder changes anything.
        /// </summary>
        private bool UpdateNameByCrossReferences<T>(string oldname,
                                                    string newname,
                                                    Func<string, IEnumerable<ICrossReferenceItem>> findExistingReferences = null,
                                                    params string[] sourceFullNamesFilter) where T : class, ICrossReferenceItem
        {
            IList<ICrossReferenceItem> existingReferences =
                (findExistingReferences == null ?
                GetExistingReferences<T>(oldname, sourceFullNamesFilter) :
                findExistingReferences(oldname)).ToList();

            if (existingReferences.Any() == false)
            {
                return false;
            }

            IList<IProjectItem> changedItems = new List<IProjectItem>();
            // counter starts at 1, so the progress text gets the current position from 1 up to the
            // total count of references.
            int counter = 1;
            foreach (var reference in existingReferences)
            {
                // Each reference gets its own progress task, which the using block disposes when
                // the iteration ends, including through continue.
                using (IProgressTask progress = informationProgressService.Value.BeginTask(string.Format(TextsIde.UpdatingDesignerProjectItemReferences, counter, existingReferences.Count)))
                {
                    var visual = globalReferenceService.Value.GetObject<object>(reference.TargetFullName);

                    // A target full name that resolves to no object is skipped without any
                    // rebinding.
                    if (visual is null)
                    { continue; }

                    // Several source names can map to the same rebinder; the Contains check keeps
                    // each rebinder once, so a reference is not rebound twice by it. With an empty
                    // sourceFullNamesFilter no rebinder is chosen and the reference stays
                    // unchanged.
                    IList<ICrossReferenceRebinder> references = new List<ICrossReferenceRebinder>();
                    foreach (var sourceFullName in sourceFullNamesFilter)
                    {
                        var rebinder = crossReferenceRebinderService.Value.GetRebinder(reference, sourceFullName);

                        if (references.Contains(rebinder) == false)
                        {
                            references.Add(rebinder);
                        }
                    }

                    foreach (var r in references)
                    {
                        // Only a rebinder that reports a change leads to a lookup of the owning
                        // designer, whose name GetDesignerName derives from the target full name.
                        if (r.Rebind(visual, reference, newname, oldname))
                        {
                            var designerName = GetDesignerName(reference.TargetFullName);

                            // A designer name that is not found, or an item that is not an
                            // IDesignerProjectItem, is not recorded.
                            if (this.projectItemFinder.Value.GetProjectItem(designerName) is IDesignerProjectItem designerProjectItem)
                            {
                                changedItems.Add(designerProjectItem);
                            }
                        }
                    }
                }

                counter += 1;
            }

            // Notifications go out only after all rebinding, one call per entry, and an item
            // changed through several references appears in the list more than once.
            foreach (var item in changedItems)
            {
                item.FireItemChanged();
            }

            return true;
        }

        /// <summary>
        /// The question includes a summary of the found references, and No is the preselected
        /// button, the second of YesNo.
        /// </summary>
        private PeldevioDialogResult ShowUpdateReferenceQuestion(IEnumerable<ICrossReferenceItem> existingReferences)
        {
            var summary = GetCrossReferencesSummaryText(existingReferences);

            return this.MessageBoxServiceIde.Value.Show(string.Format(TextsIde.UpdateReferencesQuestion, summary),
                                               TextsIde.UpdateReferences, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Question,
                                               PeldevioMessageBoxDefaultButton.Button2, PeldevioDialogResult.Yes);
        }



        #region ICrossReferenceRenameService Implementation
        /// <summary>
        /// The explicit interface members forward unchanged to the private methods above.
        /// </summary>
        bool ICrossReferenceRenameService.NameShouldBeUpdated<T>(string oldname,
                                                                 Func<string, IEnumerable<ICrossReferenceItem>> findExistingReferences,
                                                                 params string[] sourceFullNamesFilter)
        {
            return NameShouldBeUpdated<T>(oldname, findExistingReferences, sourceFullNamesFilter);
        }

        bool ICrossReferenceRenameService.UpdateNameByCrossReferences<T>(string oldname,
                                                                         string newname,
                                                                         Func<string, IEnumerable<ICrossReferenceItem>> findExistingReferences,
                                                                         params string[] sourceFullNamesFilter)
        {
            return UpdateNameByCrossReferences<T>(oldname, newname, findExistingReferences, sourceFullNamesFilter);
        }


        #endregion
    }
}
