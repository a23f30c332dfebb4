/*
 * Base for project validators that report sub-items left unconnected. It walks every designer
 * object of type TDesignerItem and asks the sub-items service for its TSubItem children. A child
 * counts as unresolved when __na6e6d93557fd8f8dac766a7b returns null or empty. The
 * __nbc4142b606ddbf000b649052 text of each unresolved child becomes a compiler error, and
 * validation fails if any were found.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation
{
    internal abstract class ItemDesignerProjectValidatorBase<TDesignerItem, TSubItem> : ProjectValidatorBase 
        where TDesignerItem : class 
        where TSubItem : class
    {
        private readonly ILazy<ISubItemsServiceIde> subItemsService;

        protected ItemDesignerProjectValidatorBase()
            : this(ServiceContainerCF.GetServiceLazy<ISubItemsServiceIde>())
        {
        }

        protected ItemDesignerProjectValidatorBase(ILazy<ISubItemsServiceIde> subItemsService)
        {
            Assert.IsNotNull(subItemsService, nameof(subItemsService));
            this.subItemsService = subItemsService;
        }
        
        public abstract string __nbc4142b606ddbf000b649052(TSubItem subItem);

        public void CollectUnresolvedSubItem(TSubItem subItem, List<string> unresolvedItems)
        {
            if (string.IsNullOrEmpty(__na6e6d93557fd8f8dac766a7b(subItem)))
            {
                unresolvedItems.Add(__nbc4142b606ddbf000b649052(subItem));
            }
        }

        public abstract string __na6e6d93557fd8f8dac766a7b(TSubItem subItem);

        public override bool Validate()
        {
            var unresolvedItems = new List<string>();

            var designerItems = GlobalReferenceService.GetObjects<TDesignerItem>(false);

            foreach (var designerItem in designerItems)
            {
                // A designer item that does not implement ISubItems is passed as null. Each child
                // is cast to TSubItem, which throws if the service returns an object of another
                // type.
                var subItems = SubItems.GetObjects(designerItem as ISubItems, typeof(TSubItem));
                
                foreach (var subItem in subItems)
                {
                    CollectUnresolvedSubItem((TSubItem)subItem, unresolvedItems);
                }
            }

            // All unresolved items are collected first, so every one is reported rather than only
            // the first.
            if (unresolvedItems.Count == 0) 
                return true;

            foreach (var item in unresolvedItems)
            {
                ErrorListService.AddNewCompilerError(string.Format(TextsIde.ReferenceIsNotConnectedToTag, item), false);
            }

            return false;
        }

        protected ISubItemsServiceIde SubItems
        {
            get { return subItemsService.Value; }
        }
    }
}
