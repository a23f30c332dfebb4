using System;
using System.Diagnostics;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Common.CrossReference
{
    /// <summary>
    ///     Base class of all cross reference finders.   
    /// </summary>
    public abstract class CrossReferenceFinder : ICrossReferenceFinder
    {
        #region Ctors

        /// <summary>
        ///     Ctor.
        /// </summary>
        /// <param name="categoryName">Category of the cross reference.</param>
        protected CrossReferenceFinder(string categoryName)
        {
            // The category is fixed at construction; this is the only place it is set.
            CategoryName = categoryName;
        }

        #endregion
        
        /// <summary>
        ///     The cross reference Category that this finder is attending.
        /// </summary>
        public string CategoryName
        {
            get;
            private set;
        }

        /// <summary>
        /// The interface property returns the same value as the public one. DebuggerStepThrough
        /// makes the debugger step over this forwarding code.
        /// </summary>
        string ICrossReferenceFinder.CategoryName
        {
            [DebuggerStepThrough]
            get => CategoryName;
        }

        /// <summary>
        /// The interface call is forwarded to the public abstract method, so subclasses implement
        /// only that method. Stepping through this wrapper is skipped in the debugger.
        /// </summary>
        [DebuggerStepThrough]
        void ICrossReferenceFinder.FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            FindReferences<TTarget, TSource>(storageContainer, target, actionToPerform);
        }

        /// <summary>
        /// Finds the references and process each one invoking the action received.
        /// </summary>
        /// <typeparam name="TTarget">Type of form referenced.</typeparam>
        /// <typeparam name="TSource">Type of source of cross reference. This is the type of the object that is sent in the action to perform.</typeparam>
        /// <param name="storageContainer">Storage container service in which to search.</param>
        /// <param name="target">Target of the search. Ex: For Forms, it is the form documentServiceInstaller.</param>
        /// <param name="actionToPerform">Action to perform to each of the references.</param>
        public abstract void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform);
    }
}
