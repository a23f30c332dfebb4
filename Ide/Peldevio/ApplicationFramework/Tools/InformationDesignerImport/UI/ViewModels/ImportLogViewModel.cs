/*
 * Runs an import progress-and-log dialog that any thread can update. One lock guards the counters,
 * the progress values, the window reference and the close flag. ShowDialog runs the window modally
 * on its own STA thread, owned by the main window. Property setters post change notifications to
 * the window's dispatcher once the window exists. CloseDialog either posts a close to that window
 * or leaves a flag, so a window that has not been created yet is never shown.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels
{
   using Core.Api.Service;
   using Core.Api.Utilities;
   using Interfaces;
   using Resources.Texts;
   using System;
   using System.ComponentModel;
   using System.Reflection;
   using System.Threading;
   using System.Windows;
   using System.Windows.Interop;
   using Views;

   public class ImportLogViewModel : INotifyPropertyChanged
   {
      private readonly ILazy<IBrandServiceIde> brandService;
      /// <summary>
      /// This is the single lock for all shared state. Monitor locks are reentrant, so members that
      /// hold it can still call the locked properties.
      /// </summary>
      private readonly object          syncObject;
      private          int             errors;
      private          int             warnings;
      private          int             infos;
      private          int             progressBarValue;
      private          int             progressBarMaximum;
      private          string          projectName;
      private          ImportLogWindow window;
      private          string          title;
      /// <summary>
      /// This is set when a close arrives before the dialog thread has built its window; ShowWindow
      /// consumes it and returns without showing anything.
      /// </summary>
      private          bool            closeRequested;

      public ImportLogViewModel()
            : this(ServiceContainerCF.GetServiceLazy<IBrandServiceIde>())
      {
      }

      public ImportLogViewModel(ILazy<IBrandServiceIde> brandService)
      {
         syncObject = new object();
         // This runs while the window is still null, so the counter setters raise no notifications
         // here.
         ClearData();
         this.brandService = brandService;
         Title             = TextsIde.InformationDesignerProgressDialogTitle;
      }

      public int ProgressBarMaximum
      {
         get
         {
            lock (syncObject)
            {
               return progressBarMaximum;
            }
         }

         set
         {
            lock (syncObject)
            {
               progressBarMaximum = value;
            }

            // Substring(4) strips the accessor prefix, so "set_ProgressBarMaximum" becomes
            // "ProgressBarMaximum". The notification is sent after the lock is released.
            NotifyChange(MethodBase.GetCurrentMethod().Name.Substring(4));
         }
      }

      public int ProgressBarValue
      {
         get
         {
            lock (syncObject)
            {
               return progressBarValue;
            }
         }

         set
         {
            lock (syncObject)
            {
               progressBarValue = value;
            }

            NotifyChange(MethodBase.GetCurrentMethod().Name.Substring(4));
         }
      }

      public string Title
      {
         get => title;

         private set => title = value;
      }

      public string ProjectName
      {
         get
         {
            lock (syncObject)
            {
               return projectName;
            }
         }

         set
         {
            lock (syncObject)
            {
               projectName = value;
            }

            NotifyChange(MethodBase.GetCurrentMethod().Name.Substring(4));
         }
      }

      public int Errors
      {
         get
         {
            lock (syncObject)
            {
               return errors;
            }
         }

         set
         {
            lock (syncObject)
            {
               errors = value;
            }

            NotifyChange(MethodBase.GetCurrentMethod().Name.Substring(4));
         }
      }

      public int Warnings
      {
         get
         {
            lock (syncObject)
            {
               return warnings;
            }
         }

         set
         {
            lock (syncObject)
            {
               warnings = value;
            }

            NotifyChange(MethodBase.GetCurrentMethod().Name.Substring(4));
         }
      }

      public int Infos
      {
         get
         {
            lock (syncObject)
            {
               return infos;
            }
         }

         set
         {
            lock (syncObject)
            {
               infos = value;
            }

            NotifyChange(MethodBase.GetCurrentMethod().Name.Substring(4));
         }
      }

      public System.Windows.Media.ImageSource ImageSource
      {
         get
         {
            lock (syncObject)
            {
               // Each read builds a new bitmap from the brand icon's handle, sized to the icon's
               // width and height.
               var icon = brandService.Value.Icon;
               var result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                     icon.Handle,
                     new Int32Rect(0, 0, icon.Width, icon.Height),
                     System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
               return result;
            }
         }
      }

      public event PropertyChangedEventHandler PropertyChanged;

      public void ShowDialog()
      {
         // WPF windows need a single-threaded apartment, and the dialog lives and is dispatched on
         // this thread.
         var thread = new Thread(ShowWindow)
                           {
                              Priority       = ThreadPriority.Lowest
                           };
         thread.SetApartmentState(ApartmentState.STA);

         lock (syncObject)
         {
            // The flag is reset before the thread starts, so a close left over from an earlier run
            // cannot suppress this one.
            closeRequested = false;
         }

         // The main window handle is passed as the thread argument and becomes the dialog's owner
         // in ShowWindow.
         thread.Start(WindowExtensions.MainWindowHandle);
      }

      internal void ClearData()
      {
         // The progress fields are written directly and raise no notification, while the three
         // counters go through their setters.
         progressBarMaximum = 0;
         progressBarValue   = 0;
         Infos              = 0;
         Warnings           = 0;
         Errors             = 0;
      }

      internal void CloseDialog()
      {
         lock (syncObject)
         {
            if (window != null)
            {
               // The close is posted to the dialog's own dispatcher because only that thread may
               // touch the window.
               window.Dispatcher.BeginInvoke(new Action(CloseWindow));
            }
            else
            {
               // The dialog thread has not created the window yet; it checks this flag first.
               closeRequested = true;
            }
         }
      }

      /// <summary>
      /// Ends the progress of an import: the dialog is closed.
      /// </summary>
      public void CompleteProgress()
      {
         CloseDialog();
      }

      /// <summary>
      /// The import is over: the counters and the progress start again from zero.
      /// </summary>
      public void ImportFinished()
      {
         ClearData();
      }

      internal void IncreaseProgressBarValue()
      {
         lock (syncObject)
         {
            // The lock is held across the read and the write, so two concurrent calls cannot both
            // pass the check. With a maximum of 3, the value goes 0, 1, 2, 3 and then stays at 3.
            var progressBarValue = ProgressBarValue;
            if (ProgressBarValue < ProgressBarMaximum)
            {
               ProgressBarValue = progressBarValue + 1;
            }
         }
      }

      private void NotifyChange(string property)
      {
         lock (syncObject)
         {
            if (window != null)
            {
               // The event is raised asynchronously on the dialog thread, where the bindings live.
               // Before the window exists nothing is raised, and the window picks up the current
               // values as its data context.
               window.Dispatcher.BeginInvoke(new Action(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property))));
            }
         }
      }

      private void ShowWindow(object mainWindowHandle)
      {
         lock (syncObject)
         {
            // A close requested earlier wins here: the flag is cleared and no window is created.
            if (closeRequested)
            {
               closeRequested = false;
               return;
            }

            // The window is created inside the lock, so CloseDialog always finds either a live
            // window or takes the flag path.
            window = new ImportLogWindow
                        {
                           DataContext = this
                        };
         }

         var helper = new WindowInteropHelper(window) { Owner = (IntPtr)mainWindowHandle };
         // This call blocks the dialog thread until CloseWindow runs or the user closes the
         // window.
         window.ShowDialog();

         lock (syncObject)
         {
            // The reference is cleared so later notifications and closes no longer target the
            // closed window.
            window = null;
         }
      }

      private void CloseWindow()
      {
         // This is invoked on the dialog thread through the dispatcher, which ends the modal loop
         // in ShowWindow.
         window.Close();
      }
   }
}
