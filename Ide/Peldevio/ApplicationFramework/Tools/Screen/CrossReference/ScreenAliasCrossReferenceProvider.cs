namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;
   using System.Linq;

   using Core.Api.CrossReference;
   using Core.Api.CrossReference.Storage;

   using global::Core.Utilities.Assertion;
   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Tools.ProjectManager;

   /// <summary>
   /// This is a cross reference provider for generating alias instance cross referencing information.  Alias instances
   /// can put a dependency on the data item and datagrid property columns used in an alias.
   /// </summary>
   [Export(typeof(ICrossReferenceProvider))]
   public class ScreenAliasCrossReferenceProvider : ICrossReferenceProvider
   {
   #region Properties
    
      /// <summary>
      /// Gets the name of the category.
      /// </summary>
      /// <value>
      /// The name of the category.
      /// </value>
      string ICrossReferenceProvider.CategoryName => CrossReferenceTypes.ScreenAlias.ToString();

      /// <summary>
      /// Gets a value indicating whether the provider supports searching for cross-references in a source item.
      /// </summary>
      /// <value>
      /// The supports finding.
      /// </value>
      bool ICrossReferenceProvider.SupportsFinding => true;
   #endregion


   #region Methods
   
      /// <summary>
      /// Whether the provider can create a finder for the given cross-reference item source.
      /// </summary>
      /// <param name="crossReferenceItemSource">
      /// The cross-reference item source.
      /// </param>
      /// <returns>
      /// True if a finder can be constructed, false otherwise.
      /// </returns>
      bool ICrossReferenceProvider.SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature crossReferenceItemSource)
      {
         // Only screen designer project items get a finder from this provider; every other source
         // is refused here before CreateFinder is called.
         return crossReferenceItemSource is ScreenDesignerProjectItem;
      }
   #endregion

   #region Explicit Interface Properties
   
      /// <summary>
      /// Gets a collection of additional file types to support. <see cref="T:Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceFinder" />
      /// supports non-xml storage containers (referenced items can be elsewhere), but any additional file types used
      /// need to be part of a known xml storage mechanism.
      /// </summary>
      IEnumerable<XmlStorageMapping> ICrossReferenceProvider.AdditionalXmlStorageMapping
      {
         // No extra mappings are declared, since the finder adds plain CrossReferenceItem
         // instances and not a custom item type.
         get { return Enumerable.Empty<XmlStorageMapping>(); }
      }
   #endregion

   #region Explicit Interface Methods
   
      /// <summary>
      /// Creates an instance of <see cref="T:Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceFinder" />.
      /// </summary>
      /// <param name="crossReferenceItemSource">
      /// The cross-reference item source.
      /// </param>
      /// <returns>
      /// An instance of <see cref="T:Peldevio.ApplicationFramework.Common.CrossReference.CrossReferenceFinder" />.
      /// </returns>
      ICrossReferenceFinder ICrossReferenceProvider.CreateFinder(ICrossReferenceItemSourceSignature crossReferenceItemSource)
      {
         // The check is against the interface while SupportsCreatingFinderFor tests the concrete
         // ScreenDesignerProjectItem, so this only holds when callers ask
         // SupportsCreatingFinderFor first.
         Assert.IsType<IScreenDesignerProjectItem>(crossReferenceItemSource, "Arg must implement IScreenDesignerProjectItem");

         // The finder keeps no state taken from the source, so a new one is built on every call.
         return new ScreenAliasCrossReferenceFinder();
      }
      /// <summary>
      /// Gets a value indicating whether supports rebinding.
      /// </summary>
      bool ICrossReferenceProvider.SupportsRebinding => false;

      /// <summary>
      /// Creates a cross-reference rebinder for the provider.
      /// </summary>
      /// <returns>Always throws not supported exception.</returns>
      ICrossReferenceRebinder ICrossReferenceProvider.CreateCrossReferenceRebinder()
      {
         // Always throws; callers have to check SupportsRebinding, which is false for this
         // provider, before they call this.
         const string reason = "Rebinding isn't supported.";
         string message = $"{reason} Check whether <{this.GetType().Name}.SupportsRebinding> returns <true>.";
         throw new NotSupportedException(message);
      }

      /// <summary>
      /// Gets a value indicating whether [supports unpersisted validation].
      /// </summary>
      bool ICrossReferenceProvider.SupportsUnpersistedValidation => true;
   #endregion
   }
}
