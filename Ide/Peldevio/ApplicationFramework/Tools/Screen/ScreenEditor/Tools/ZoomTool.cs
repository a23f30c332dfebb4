/*
 * ZoomTool lets the user drag a translucent rectangle over the screen canvas and stores the
 * resulting bounding box in Region instead of creating elements. The same rectangle is reused on
 * every drag: BeginDraw resets it at the start point, and EndDraw removes it and records its box.
 * The zoom cursor is read once from an embedded resource and shared by all instances.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Peldevio.ApplicationFramework.Controls.Layout;

using Shapes = System.Windows.Shapes;
using Media = System.Windows.Media;

using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Tools
{
   public class ZoomTool : ScreenTool
   {
      private const string cursorPath = "Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Resources.ZoomCursor.cur";

      /// <summary>
      /// Static, so the resource is read once per process and the Cursor is shared by every
      /// ZoomTool.
      /// </summary>
      private static Cursor cursor = null;
      private Shapes.Rectangle rectangle = null;
      private Rect region;
      
      public ZoomTool(IPeldevioDesignerHost designerHost) : base(designerHost)
      {}

      protected override Cursor Cursor
      {
         get
         {
            if (cursor == null)
            {
               // The stream is disposed once the Cursor has been constructed from it.
               var cursorStream = this.GetType().Assembly.GetManifestResourceStream(cursorPath);
               try
               {
                  cursor = new Cursor(cursorStream);
               }
               finally
               {
                  cursorStream?.Dispose();
               }
            }

            return ZoomTool.cursor;
         }
      }

      /// <summary>
      /// Holds the bounding box of the most recent completed drag, and stays empty until EndDraw
      /// runs.
      /// </summary>
      public Rect Region
      {
         get { return region; }
      }

      protected override IList<FrameworkElement> BeginDraw(Point start, bool isCopy)
      {
         if( rectangle == null )
         {
            rectangle = new Shapes.Rectangle();
            rectangle.Stroke = new Media.SolidColorBrush( SystemColors.HighlightColor );
            rectangle.Fill = new Media.LinearGradientBrush( SystemColors.HighlightColor, Media.Colors.MediumBlue, 45 );
            rectangle.Fill.Opacity = 0.5;
         }
         // Each drag restarts from a 2 by 2 rectangle at the start point, whatever size the
         // previous drag left.
         rectangle.Width = 2;
         rectangle.Height = 2;
         Canvas.SetTop( rectangle, start.Y );
         rectangle.Visibility = Visibility.Visible;

         Canvas.SetLeft( rectangle, start.X );

         return new List<FrameworkElement>( new FrameworkElement[] { rectangle } );
      }

      protected override void Draw( Point start, Point end )
      {
         base.Draw( start, end );
      }

      protected override void EndDraw()
      {
         // The layout adapter is taken before the rectangle leaves the canvas, and its bounding
         // box is read only after base.EndDraw has run.
         var layoutAdapter = LayoutObjectAdapterFactory.Instance.GetLayoutObjectAdapter( rectangle );

         Canvas.Children.Remove( rectangle );
         base.EndDraw();

         region = layoutAdapter.BoundingBox;
         // Clearing Elements leaves nothing that could be added to the view as a new element.
         Elements.Clear();
      }
   }
}
