namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Composition;
   using System.Linq;

   using Core.Api.CrossReference;
   using Core.Api.CrossReference.Storage;

   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Tools.CrossReference.Providers;

   /// <summary>
   /// The screen objects cross reference provider.
   /// </summary>
   [Export(typeof(ICrossReferenceProvider))]
   internal class ScreenObjectsCrossReferenceProvider
         : ScreenDesignerCrossReferenceProvider<ScreenObjectsCrossReferenceFinder>
   {
   #region Properties
   
      /// <summary>
      /// Gets the name of the category.
      /// </summary>
      /// <value>
      /// An enumeration value wrapped as a string.
      /// </value>
      protected override string CategoryName => CrossReferenceTypes.ScreenObjects.ToString();
   #endregion

   #region Methods
   
      /// <summary>
      /// Returns the additional types that need an xml storage mapping.
      /// </summary>
      /// <returns>
      /// A collection containing the types to support.
      /// </returns>
      private IEnumerable<Type> GetAdditionalXmlStorageTypes()
      {
         // Items of this type are stored in XML, so each one needs a storage mapping; a new item
         // type added here gets a mapping automatically.
         yield return typeof(ScreenObjectsCrossReferenceItem);
      }
      
      /// <summary>
      /// Gets a collection of <see cref="T:Core.Api.CrossReference.Storage.XmlStorageMapping"/> generated based on given types.
      /// </summary>
      /// <returns>
      /// A collection containing all <see cref="T:Core.Api.CrossReference.Storage.XmlStorageMapping"/> to support.
      /// </returns>
      protected override IEnumerable<XmlStorageMapping> AdditionalXmlStorageTypes
      {
         // One XmlStorageMapping per type from the iterator, built again on each read of the
         // property.
         get { return this.GetAdditionalXmlStorageTypes().Select(t => new XmlStorageMapping(t)); }
      }
   #endregion
   }
}
