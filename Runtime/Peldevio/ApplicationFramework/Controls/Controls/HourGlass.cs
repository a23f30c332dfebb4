using System;
using OpenNETCF.Windows.Forms;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    /// <summary>
    /// Create one in a using block: construction asks for the busy window, and Dispose hides it.
    /// All instances share one static window, thread and event.
    /// </summary>
    public class HourGlass : IDisposable
    {
        #region events, delegates
        private delegate void VoidDelegate();
        #endregion

        #region fields
        private static HourGlassWindow hourGlassWindow;
        private static System.Threading.Thread showHourGlassThread;
        private static System.Threading.ManualResetEvent resetEvent;
        /// <summary>
        /// Both the UI thread and the worker read and write this flag. ShowHourGlass acts only
        /// while it is set, so a show request that arrives after Dispose does nothing.
        /// </summary>
        private static bool isVisible;	//Workaround for a environment without multi threading with window
        #endregion

        #region properties
        private static bool Visible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }
        #endregion	

        #region constructor, destructor
		/// <summary>
		/// creates a new Hourglass object, which can be used in a using statement
		/// </summary>
        public HourGlass()
        {
            // The worker thread is created once per process and reused by every later instance.
            // This check is not locked, so two constructors that run at the same moment could each
            // start a thread.
            if (showHourGlassThread == null)
            {
                CreateHourGlassThread();
            }
            Visible = true; //Workaround for a environment without multi threading with window
            // Wakes the worker thread. Because the event is manual reset, several requests made
            // before the worker runs collapse into a single show.
            resetEvent.Set();
        }
        #endregion

        #region methods
        /// <summary>
        /// Creates the thread which is used to show the hourglass window
        /// </summary>
        private void CreateHourGlassThread()
        {
            resetEvent = new System.Threading.ManualResetEvent(false);
            showHourGlassThread = new System.Threading.Thread(new System.Threading.ThreadStart(ShowHourGlassThreadFunction));
            showHourGlassThread.Name = "HourGlass.ShowHourGlass";
            // Background, so this endlessly waiting thread does not keep the process alive at
            // exit.
            showHourGlassThread.IsBackground = true;
            showHourGlassThread.Start();
        }

        /// <summary>
        /// the thread, which shows the hourglass form
        /// </summary>
        private void ShowHourGlassThreadFunction()
        {
            // The window is created on the synchronized UI thread so that it belongs to the thread
            // that shows and hides it.
            PeldevioApplication.InvokeSynchronized(new VoidDelegate(CreateHourGlass));
            RunHourGlass();
        }

        /// <summary>
        /// the thread, which is blocked as long as no waithourglass instance exists
        /// </summary>
        private void RunHourGlass()
        {

            // WaitOne without a timeout returns only true, so this loop runs for the life of the
            // process.
            while (resetEvent.WaitOne())
            {
                // Reset before showing, so a request made while the show is running triggers one
                // more pass.
                resetEvent.Reset();

                //workaround for a bug: the ShowHourGlass method is a async invoke 
                //but must be called synchronized. so we have to wait 10 ms before 
                //we call the method
                System.Threading.Thread.Sleep(10);
                PeldevioApplication.InvokeSynchronized(new VoidDelegate(ShowHourGlass));
            }

        }

        /// <summary>
        /// Creates the hourglass window
        /// </summary>
        private void CreateHourGlass()
        {
            // Clears any request made before the window existed. Such a request still triggers a
            // show later, because the event stays set.
            Visible = false; //Workaround for a environment without multi threading with window
            hourGlassWindow = new HourGlassWindow();
        }

        /// <summary>
        /// Shows the hourglass window
        /// </summary>
        private void ShowHourGlass()
        {
       
            // only show the hourglass if it has been requested
            if (Visible)
            {
                hourGlassWindow.ShowWindow();

                //Workaround for a environment without multi threading with window
                Visible = false;
            }


        }

        /// <summary>
        /// Hides the hourglass window
        /// </summary>
        private void HideHourGlass()
        {
            //Workaround for a environment without multi threading with window
            Visible = false;

            // Dispose can run before CreateHourGlass has built the window, so the null check is
            // needed.
            if (hourGlassWindow != null)
            {
                hourGlassWindow.Hide();
            }
        }

        /// <summary>
        /// Hides the hourglass window on the synchronized thread
        /// </summary>
        private void InvokeHideHourGlass()
        {
            PeldevioApplication.InvokeSynchronized(new VoidDelegate(HideHourGlass));
        }

        void IDisposable.Dispose()
        {
            // Hiding is done on the synchronized thread because the window belongs to that thread.
            InvokeHideHourGlass();
        }
        #endregion
    }
}
