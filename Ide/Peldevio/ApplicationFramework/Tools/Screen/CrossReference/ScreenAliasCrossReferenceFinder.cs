namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
   using Core.Api.CrossReference;

   using Peldevio.ApplicationFramework.Common.CrossReference;
   using Peldevio.ApplicationFramework.Common.Utilities;
   using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Tools.CrossReference.Finders;

   /// <summary>
   /// Cross reference finder for alias instance data object cross referencing.  This will discover alias instances
   /// that have a dependency on data items.
   /// </summary>
   public class ScreenAliasCrossReferenceFinder
         : BindingSourceDescriptionCrossReferenceFinder<LocalPropertyBindingSourceDescription>
   {
   #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ScreenAliasCrossReferenceFinder"/> class.
      /// </summary>
      public ScreenAliasCrossReferenceFinder()
         : base(CrossReferenceTypes.ScreenAlias)
      {
      }
   #endregion
      /// <summary>
      /// The add cross reference item.
      /// </summary>
      /// <param name="storageContainer">
      /// The storage container.
      /// </param>
      /// <param name="target">
      /// The target.
      /// </param>
      /// <param name="propertyName">
      /// The property name.
      /// </param>
      /// <param name="dataItemFullName">
      /// The data item full name.
      /// </param>
      protected override void AddCrossReferenceItem(
         ICrossReferenceContainerSignature storageContainer,
         object target,
         string propertyName,
         string dataItemFullName)
      {
         // The reference records the full name of the alias instance as the source and the
         // property as the binding point.
         var targetName = ElementHelper.GetFullName(target);
         var designerName = ElementHelper.GetDesignerName(target);

         // The data item name is prefixed with the designer name, so equal data item names on two
         // screens stay distinct. Example: designer "Screen1" and item "Tags.Speed" give
         // "Screen1.Tags.Speed".
         storageContainer.AddReference(new CrossReferenceItem(targetName, propertyName, designerName + "." + dataItemFullName));
      }
   #region Properties
   
      /// <summary>
      ///   Gets a value indicating whether if this cross reference finder supports components.
      /// </summary>
      public override bool SupportsComponents => false;

      /// <summary>
      ///   Gets a value indicating whether if this cross reference finder supports actions.
      /// </summary>
      public override bool SupportsActions => false;
   #endregion
   }
}
