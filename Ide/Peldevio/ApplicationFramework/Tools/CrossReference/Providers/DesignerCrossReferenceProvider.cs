using System.Collections.Generic;

using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Providers
{
    /// <summary>
    /// A base for providers of ICrossReferenceProvider for use in the designer.
    /// </summary>
    /// <typeparam name="T">The ICrossReferenceFinder implementation type that this provider produces.</typeparam>
    public abstract class DesignerCrossReferenceProvider<T> : ICrossReferenceProvider where T : ICrossReferenceFinder
    {




        #region ICrossReferenceProvider members

        /// <summary>
        /// Gets a value whose true indicates that cross references detected by this provider may be searched.
        /// </summary>
        bool ICrossReferenceProvider.SupportsFinding { get { return SupportsFinding; } }

        /// <summary>
        /// Gets a value whose true indicates that cross references detected by this provider may be rebound to new values.
        /// </summary>
        bool ICrossReferenceProvider.SupportsRebinding { get { return this.SupportsRebinding; } }

        /// <summary>
        /// Gets a value whose true indicates that cross references detected by this provider may be validated
        /// against changes that have not been rebound into the project.
        /// </summary>
        bool ICrossReferenceProvider.SupportsUnpersistedValidation { get { return this.SupportsUnpersistedValidation; } }

        /// <summary>
        /// Returns a value whose true indicates that this provider supports the signature as a type
        /// of cross reference item source which contains references.
        /// </summary>
        /// <param name="signature">The ICrossReferenceItemSourceSignature for which to check for support.</param>
        /// <returns>True if this provider supports the signature as a cross reference item source.</returns>
        bool ICrossReferenceProvider.SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature signature)
        {
            // Each explicit interface member forwards to a protected member, so subclasses change
            // behaviour by overriding those members and never reimplement the interface.
            return this.SupportsCreatingFinderFor(signature);
        }

        /// <summary>
        /// Gets a value about the purpose of this cross reference provider.
        /// </summary>
        string ICrossReferenceProvider.CategoryName { get { return this.CategoryName; } }

        /// <summary>
        /// Gets an ICrossReferenceFinder for the provided signature.
        /// </summary>
        /// <param name="signature">The signature for which to create a loader.</param>
        /// <returns>An ICrossReferenceFinder that is particular to this signature.</returns>
        ICrossReferenceFinder ICrossReferenceProvider.CreateFinder(ICrossReferenceItemSourceSignature signature)
        {
            return this.CreateFinder(signature);
        }

        /// <summary>
        /// Creates an ICrossReferenceRebinder which will update the cross references detected by this provider.
        /// </summary>
        /// <returns>An ICrossReferenceRebinder which will update the cross references detected by this provider.</returns>
        ICrossReferenceRebinder ICrossReferenceProvider.CreateCrossReferenceRebinder()
        {
            return this.CreateCrossReferenceRebinder();
        }

        /// <summary>
        /// Gets an enumeration of additional types that are stored in the XML storage.
        /// </summary>
        IEnumerable<XmlStorageMapping> ICrossReferenceProvider.AdditionalXmlStorageMapping
        {
            // Whatever a subclass yields here is what storage sees. An override that does not
            // yield the base mapping drops CrossReferenceItem from it.
            get { return this.AdditionalXmlStorageTypes; }
        }
        #endregion ICrossReferenceProvider members

        #region designer-specific helpers

        /// <summary>
        /// Returns a value about the purpose of this cross reference provider.
        /// </summary>
        protected abstract string CategoryName { get; }

        /// <summary>
        /// Gets a value whose true indicates that cross references detected by this provider may be searched.
        /// </summary>
        private bool SupportsFinding { get { return true; } }

        /// <summary>
        /// Returns a value whose true indicates that this provider supports the signature as a type
        /// of cross reference item source which contains references.
        /// </summary>
        /// <param name="itemSource">The ICrossReferenceItemSourceSignature for which to check for support.</param>
        /// <returns>True if this provider supports the signature as a cross reference item source.</returns>
        protected virtual bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature itemSource)
        {
            // By default, only DesignerProjectItem sources get a finder. Any other signature,
            // including null, returns false, because the is test fails on null.
            return itemSource is DesignerProjectItem;
        }

        /// <summary>
        /// Returns an additional type that should be used for storage in XML.
        /// </summary>
        protected virtual IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
        {
            get
            {
                // The empty first argument is passed as it stands, paired with the
                // CrossReferenceItem type. This iterator is lazy, so a new mapping object is built
                // on each enumeration.
                yield return new XmlStorageMapping("", typeof(CrossReferenceItem));
            }
        }

        /// <summary>
        /// Gets an ICrossReferenceFinder for the provided signature.
        /// </summary>
        /// <param name="itemSource">The signature for which to create a loader.</param>
        /// <returns>An ICrossReferenceFinder that is particular to this signature.</returns>
        protected virtual ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature itemSource)
        {
            // This needs a public parameterless constructor on T, or it throws
            // MissingMethodException at run time. The constraint does not enforce this at compile
            // time. Providers whose finder takes arguments must override this method.
            return Activator.CreateInstance<T>();
        }

        /// <summary>
        /// Gets a value whose true indicates that cross references detected by this provider may be rebound to new values.
        /// </summary>
        protected virtual bool SupportsRebinding { get { return false; } }

        /// <summary>
        /// Creates an ICrossReferenceRebinder which will update the cross references detected by this provider.
        /// </summary>
        /// <returns>An ICrossReferenceRebinder which will update the cross references detected by this provider.</returns>
        protected virtual ICrossReferenceRebinder CreateCrossReferenceRebinder()
        {
            // This always throws unless overridden, so it must only be called when
            // SupportsRebinding is true.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets a value whose true indicates that cross references detected by this provider may be validated
        /// against changes that have not been rebound into the project.
        /// </summary>
        protected virtual bool SupportsUnpersistedValidation { get { return false; } }

        #endregion designer-specific helpers

    }
}
