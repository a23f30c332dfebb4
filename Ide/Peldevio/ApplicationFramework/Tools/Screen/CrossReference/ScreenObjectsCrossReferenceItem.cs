namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
   using Peldevio.ApplicationFramework.Common.CrossReference;
   using Peldevio.ApplicationFramework.Interfaces;

   /// <summary>
   /// The screen objects cross reference item.
   /// </summary>
   public class ScreenObjectsCrossReferenceItem : CrossReferenceItem, IScreenObjectsCrossReferenceItem
   {
   #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="ScreenObjectsCrossReferenceItem" /> class.
      /// </summary>
      public ScreenObjectsCrossReferenceItem()
      {
      }
      
      /// <summary>
      /// Initializes a new instance of the <see cref="ScreenObjectsCrossReferenceItem"/> class.
      /// </summary>
      /// <param name="screenName">
      /// The screen name.
      /// </param>
      /// <param name="objectsCount">
      /// The objects count.
      /// </param>
      public ScreenObjectsCrossReferenceItem(string screenName, int objectsCount)
      {
         // The parameterless constructor leaves ScreenName null and ObjectsCount 0 until the
         // setters run, as happens when an item is read back from storage.
         this.ScreenName = screenName;
         this.ObjectsCount = objectsCount;
      }
   #endregion

   #region Properties

      /// <summary>
      /// Gets or sets the number of objects contained in screen.
      /// </summary>
      public int ObjectsCount { get; set; }

      /// <summary>
      /// Gets or sets the name of the screen where is used.
      /// </summary>
      public string ScreenName { get; set; }

      /// <summary>
      ///   Gets a value indicating whether never validate if this element references a valid element.
      /// </summary>
      protected override bool IgnoreValidation => true;

      /// <summary>
      ///   Gets the number of objects contained in screen.
      /// </summary>
      int IScreenObjectsCrossReferenceItem.ObjectsCount => this.ObjectsCount;

      /// <summary>
      ///   Gets the name of the screen where is used.
      /// </summary>
      string IScreenObjectsCrossReferenceItem.ScreenName => this.ScreenName;
   #endregion
   }
}
