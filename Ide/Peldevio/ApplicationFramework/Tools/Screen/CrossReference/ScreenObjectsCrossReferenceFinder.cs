namespace Peldevio.ApplicationFramework.Tools.Screen.CrossReference
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel.Design;
   using System.Linq;
   using System.Windows;

   using Core.Api.CrossReference;
   using Core.Api.Service;
   using Core.Api.Utilities;

   using Peldevio.ApplicationFramework.Common.CrossReference;
   using Peldevio.ApplicationFramework.Controls.Screen;
   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
   using Screen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

   /// <summary>
   /// The screen-objects cross reference finder.
   /// </summary>
   public class ScreenObjectsCrossReferenceFinder : CrossReferenceFinder
   {
      /// <summary>
      /// Resolved only on first use of ProjectItemFinder, so building the finder never touches the
      /// service container lookup result.
      /// </summary>
      private readonly ILazy<IProjectItemFinder> projectItemFinderLazy;

   #region public Constructors
   
      /// <summary>
      /// Initializes a new instance of the <see cref="ScreenObjectsCrossReferenceFinder"/> class.
      /// </summary>
      public ScreenObjectsCrossReferenceFinder()
            : this(CrossReferenceTypes.ScreenObjects.ToString(), ServiceContainerCF.GetServiceLazy<IProjectItemFinder>())
      {
      }
   
   #endregion

   #region internal Constructors
   
      /// <summary>
      /// Initializes a new instance of the <see cref="ScreenObjectsCrossReferenceFinder"/> class.
      /// </summary>
      /// <param name="categoryName">
      /// The category name.
      /// </param>
      /// <param name="projectItemFinder">
      /// The project item finder.
      /// </param>
      internal ScreenObjectsCrossReferenceFinder(string categoryName, ILazy<IProjectItemFinder> projectItemFinder)
            : base(categoryName)
      {
         this.projectItemFinderLazy = projectItemFinder;
      }
   
   #endregion
   
   #region Properties
   
      private IProjectItemFinder ProjectItemFinder
      {
         get
         {
            return this.projectItemFinderLazy.Value;
         }
      }
   #endregion
   
   #region Methods
   
      /// <summary>
      /// Find references.
      /// </summary>
      /// <typeparam name="TTarget"> Target type </typeparam>
      /// <typeparam name="TSource"> Source type </typeparam>
      /// <param name="storageContainer"> Storage container where results will be accumulated </param>
      /// <param name="target"> Targeted object </param>
      /// <param name="actionToPerform"> Action to perform </param>
      public override void FindReferences<TTarget, TSource>(
         ICrossReferenceContainerSignature storageContainer,
         object target,
         Action<TTarget, string, TSource> actionToPerform)
      {
         // Any target that is not a ScreenWindow adds nothing to the container, so other item
         // kinds pass through silently.
         if (!(target is ScreenWindow screenWindow))
         {
            return;
         }

         var screenObjects = this.GetScreenObjects(screenWindow);

         // One item per screen, holding the screen name and the count of non-group elements; a
         // screen with no elements still gets an item with count 0.
         storageContainer.AddReference(new ScreenObjectsCrossReferenceItem(screenWindow.Name, screenObjects.Count));
      }
      
      /// <summary>
      /// Get the list with the screen objects present in screens.
      /// </summary>
      /// <param name="screenWindow">
      /// The screen Window.
      /// </param>
      /// <returns>
      /// The <see cref="IList{T}"/>.
      /// </returns>
      protected IList<FrameworkElement> GetScreenObjects(ScreenWindow screenWindow)
      {
         IList<FrameworkElement> resultList = new List<FrameworkElement>();
   
         // A null window or a missing designer host yields an empty list rather than an exception,
         // so callers can always take Count.
         if (screenWindow == null)
         {
            return resultList;
         }

         // A direct cast: a service provider that is not an IDesignerHost throws
         // InvalidCastException here instead of reaching the null check.
         var designerHost = (IDesignerHost)screenWindow.ServiceProvider;
         if (designerHost == null)
         {
            return resultList;
         }

         // The root component is cast straight to Screen; a designer whose root is another type
         // throws here.
         var screen = (Screen)designerHost.RootComponent;
   
         // Groups are left out of the count, but only top-level canvas elements are looked at;
         // children inside a group are not counted either. Example: two rectangles plus one group
         // of three buttons gives 2.
         resultList = screen.ScreenWindow.Canvas.Children.OfType<FrameworkElement>().Where(a => !(a is IGroup)).ToList();

         return resultList;
      }
   #endregion
   }
}
