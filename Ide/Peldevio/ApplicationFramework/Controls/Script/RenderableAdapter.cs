namespace Peldevio.ApplicationFramework.Controls.Script
{
   using System.ComponentModel;
   using Peldevio.ApplicationFramework.Controls.Controls;

   /// <summary>
   /// Provides a baseline for all Renderable object to be inherited from and therefore adding the common methods that all Renderable object have.
   /// </summary>
   public class RenderableAdapter : ElementAdapter
   {
      /// <summary>
      /// Gets or sets the width of a gauge.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Width
      {
         get
         {
             return base.Width;
         }

         // Assignments are ignored, so scripts cannot resize renderable elements. Reads still
         // return the base size.
         set
         {
         }
      }

      /// <summary>
      /// Gets or sets the height of a gauge.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Height
      {
         get
         {
             return base.Height;
         }

         // Like Width, the setter is a no-op, so the height stays as designed.
         set
         {
         }
      }
   }
}
