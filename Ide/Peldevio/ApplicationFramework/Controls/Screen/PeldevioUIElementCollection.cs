namespace Peldevio.ApplicationFramework.Controls.Screen
{
   using System;
   using System.Windows;
   using System.Windows.Controls;

   /// <summary>
   /// Children collection of ElementCanvas that disposes every child implementing IDisposable when
   /// it is disposed.
   /// </summary>
   public class PeldevioUIElementCollection : UIElementCollection, IDisposable
   {
      public PeldevioUIElementCollection(UIElement visualParent, FrameworkElement logicalParent)
         : base(visualParent, logicalParent)
      {
         // The base constructor runs first, so these checks run only after it has accepted the
         // arguments.
         if (visualParent == null)
         {
            throw new ArgumentNullException("visualParent");
         }

         if (logicalParent == null)
         {
            throw new ArgumentNullException("logicalParent");
         }
      }

      public void Dispose()
      {
         // No disposed flag is kept, so a second call disposes the same children again.
         this.Dispose(true);
      }

      protected virtual void Dispose(bool disposing)
      {
         // If this is not called by using, but due to a finalize, we do not know a state.
         if (disposing)
         {
            System.Collections.IEnumerator iter = this.GetEnumerator();

            try
            {
               // Handle all disposable objects (usually controls in the elements canvas).
               while (iter.MoveNext())
               {
                  // Children that do not implement IDisposable are skipped; the collection itself
                  // is never cleared.
                  if ((iter.Current as IDisposable) is IDisposable disposable)
                  {
                     disposable.Dispose();
                  }
               }
            }
            finally
            {
               // Determine if we can close the iterator.
               if (iter is IDisposable disposable)
               {
                  // Dispose it
                  disposable.Dispose();
               }
            }
         }
      }
   }
}
