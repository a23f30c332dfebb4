using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Core.Api.Application;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Common;
using OpenNETCF.Threading;
using IMessageFilter = OpenNETCF.Windows.Forms.IMessageFilter;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// This class supports the ability to run a CE Application with both a main form and secondary forms.
    /// The application will exit when no main form is visible and all other forms have been closed.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public static class ApplicationCE
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(ApplicationCE));

        static ApplicationCE()
        {
            m_message = new MSG();
            m_messageFilters = new ArrayList();
            m_forms = new Dictionary<int, bool>();
            m_ownedThreads = new Dictionary<int, ThreadWindows>();

            m_closeThreads = false;
        }

        #region API
        /// <summary>
        /// Start the message thread for the Compact Framework main application form.
        /// </summary>
        /// <remarks>
        /// The message loop will continue to run until the main form closes.
        /// Unmanaged Forms (i.e. not raised by the CF) will automatically close themselves if their owning
        /// thread terminates. However, this is not the case for a managed Form. Managed forms must set
        /// their Form.Owner property to the main form you will pass to this Run() method.
        /// </remarks>
        public static void Run(Form mainForm)
        {
            // Only one instance allowed based off of the startup path

            bool newInstance = true; // until we know otherwise...

            // This object will lock until the thread ends or the process releases it.
            new NamedMutex(true, ApplicationCE.StartupPath, out newInstance);

            if(mainForm != null) 
            {
                mainForm.Closed += OnMainFormClosed;
            }

            m_closeThreads = false;
            m_mainForm = mainForm;
            DoMessageLoop(true);
        }

        public static void AddMessageFilter(IMessageFilter messageFilter)
        {
            m_messageFilters.Add(messageFilter);
        }

        /// <summary>
        /// Show a modal dialog.
        /// </summary>
        /// <param name="disposeForm">Flag indicates if the Form should be disposed when dialog closes</param>
        /// <remarks>
        /// This static method is used to run modal dialog forms from an owned thread.  When called, you provide
        /// the previously instantiated form to show and it will be visible in a thread-reentrant way such that
        /// the message loop of the calling thread pumps the messages for all windows
        /// </remarks>
        public static DialogResult ShowDialog(Form form)
        {
            return ShowDialog(form, true);
        }
        public static DialogResult ShowDialog(Form form, bool disposeForm)
        {
            if (form == null)
                throw new ArgumentNullException(US.need_form_to_show);
            
            IntPtr activeWindow = OpenNETCF.Win32.Win32Window.GetActiveWindow();
            
            Form activeForm = Peldevio.ApplicationFramework.Common.PeldevioFormsWithHandles.Find(f => f.Handle == activeWindow);
            form.Closing += OnModalFormClosing;

            int threadId = form.GetHashCode();
            m_forms.Add(threadId, false);

            // show form 
            form.Show();

            // capturing the mouse gives us the window handle of the shown form
            form.Capture = true;
            IntPtr formHandle = OpenNETCF.Win32.Win32Window.GetCapture();
            form.Capture = false;

            ThreadWindows threadWindows = new ThreadWindows(formHandle) { m_prevForm = t_owned };
            threadWindows.EnableApplicationWindows(false);
            m_ownedThreads[threadId] = threadWindows;
            t_owned = threadWindows;

            ModalMessageLoop(form);

            threadWindows.EnableApplicationWindows(true);

            DialogResult retVal = form.DialogResult;

            if (m_ownedThreads.Keys.Contains(threadId))
            {
                if (m_ownedThreads[threadId] != null)
                {
                    t_owned = m_ownedThreads[threadId].m_prevForm;
                }

                m_ownedThreads.Remove(threadId);
            }

            form.Closing -= OnModalFormClosing;

            if(disposeForm)
                form.Dispose();

            if (!ReferenceEquals(activeForm, null))
            {
                if (!activeForm.IsDisposed)
                    activeWindow = activeForm.Handle; //set window handle from the previously active form 
            }
            
            // Cleanup
            if (ApplicationCE.IsWindow(activeWindow))
                if (ApplicationCE.IsWindowVisible(activeWindow))
                    ApplicationCE.SetActiveWindow(activeWindow);
            return retVal;
        }

        public static Assembly GetEntryAssembly()
        {
            byte[] filename = new byte[256 * Marshal.SystemDefaultCharSize];
            int size = GetModuleFileName(IntPtr.Zero, filename, 255);

            if (size <= 0)
            {
                return null;
            }

            if( size > 255)        // max we support here - CF 2.0 code - is less that 256
            {
                throw new PathTooLongException(UO.file_path_too_long);
            }

            return Assembly.LoadFrom(System.Text.Encoding.Unicode.GetString(filename, 0, size * Marshal.SystemDefaultCharSize));
        }

        /// <summary>
        /// Process messages in the message loop from the calling thread
        /// </summary>
        /// <remarks>
        /// You can call this as much as you want in a message-filtering loop. Best usage
        /// scenario is wait time during a wait to enter a Mutex or a Thread.Sleep() loop
        /// </remarks>
        public static void DoEvents()
        {
            // Process events in the queue
            while (PeekMessage(out m_message, IntPtr.Zero, 0, 0, 0))
            {
                PumpMessage();
            }
        }

        /// <summary>
        /// Exits all threads and causes the main thread to exit the message loop running in ApplicationCE.Run, if it is currently in it.
        /// </summary>
        public static void Exit()
        {
            PostQuitMessage(0);
        }

        #region properties

        /// <summary>
        /// Gets the path for the executable file that started the application.
        /// </summary>
        public static string StartupPath
        {
            get
            {
                return (ServiceContainerCF.GetService<ICoreApplication>().StartupPath);
            }
        }

        /// <summary>
        /// Boolean shows if the main thread is running the message loop.  Window controls are disabled in other threads if this is true.
        /// </summary>
        public static bool MessageLoop
        {
            get { return m_isMsgLoopRunning; }
        }

        public static bool CloseThreads
        {
            get { return m_closeThreads; }
        }
        #endregion

        #endregion

        #region DLL Imports and Member Variables

        [DllImport("coredll.dll", SetLastError = true)]
        static extern int GetModuleFileName(IntPtr hModule, byte[] lpFilename, int nSize);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool IsWindow(IntPtr hWnd);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool SetActiveWindow(IntPtr hWnd);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool PeekMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        [DllImport("coredll.dll", SetLastError=true)]
        internal static extern void PostQuitMessage(int nExitCode);

        [DllImport("coredll.dll", EntryPoint = "GetMessageW", SetLastError = true)]
        internal static extern bool GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern bool TranslateMessage(out MSG lpMsg);

        [DllImport("coredll.dll", SetLastError=true)]
        internal static extern bool DispatchMessage(ref MSG lpMsg);

        // CloseThreads signals a pending thread abort.
        static volatile bool m_closeThreads; 

        // Indicates whether we are in the message loop or not
        static bool m_isMsgLoopRunning;

        // System Structs/Enum
        internal enum HookCode : int
        {
            Action = 0,
            GetNext = 1,
            Skip = 2,
            NoRemove = 3,
            SysModalOn = 4,
            SysModalOff = 5,
        }

        internal struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam; // Often typed as IntPtr, UINT, or WPARAM
            public IntPtr lParam; // types: UINT, LPARAM, long
            public int time;      // type: DWORD
            public int pt_x;      // POINT structure
            public int pt_y;
        }

        static readonly ArrayList m_messageFilters;
        static bool m_dispatchMessage;
        static Form m_mainForm;
        static event EventHandler MainFormClosed;
        static MSG m_message;

        static event EventHandler ModalFormClosing;

        static readonly Dictionary<int, bool> m_forms;
        static readonly Dictionary<int, ThreadWindows> m_ownedThreads;

        // Modal Dialog State info    
        // this thread disabled our windows
        static ThreadWindows t_owned;
        
        #endregion

        #region Exit Code

        /// <summary>
        /// Pumps a message loop in this thread
        /// </summary>
        /// <param name="showForm">
        /// Matters when Form is not modal; it will cause the form to display
        /// </param>
        static bool DoMessageLoop(bool showForm)
        {
            if (m_mainForm != null)
            {
                m_mainForm.Visible = showForm;
            }
            
            m_isMsgLoopRunning = true;
            while (PumpMessage())
                continue;

            m_closeThreads = true;
            m_isMsgLoopRunning = false;
            CloseApplication();

            return true;
        }

        /// <summary>
        /// This function fires the "exiting main app" code
        /// </summary>
        static void CloseApplication()
        {
            EventHandler mainFormClosed = MainFormClosed;

            if (mainFormClosed != null)
            {
                mainFormClosed(m_mainForm, null);
            }

            if (m_mainForm != null)
            {
                m_mainForm.Dispose();
            }

            if (ModalFormClosing != null)
            {
                ModalFormClosing(null, null);
            }

            GC.GetTotalMemory(true);
        }

        /// <summary>
        /// Pumps the messages of a modal form until the form has been marked as closed
        /// </summary>
        static void ModalMessageLoop(Form form)
        {
            int formHash = form.GetHashCode();
            m_forms[formHash] = false;

            while (GetMessage(out m_message, IntPtr.Zero, 0, 0))
            {
                if (m_forms[formHash])
                {
                    m_forms.Remove(formHash);
                }

                m_dispatchMessage = true;
                foreach (IMessageFilter filter in m_messageFilters)
                {
                    Microsoft.WindowsCE.Forms.Message afMessage = Microsoft.WindowsCE.Forms.Message.Create(m_message.hwnd,
                                                      m_message.message,
                                                      m_message.wParam,
                                                      m_message.lParam);

                    m_dispatchMessage = m_dispatchMessage && !filter.PreFilterMessage(ref afMessage);
                }

                if (m_dispatchMessage)
                {
                    TranslateMessage(out m_message);
                    DispatchMessage(ref m_message);
                }

                if (!m_forms.ContainsKey(formHash))
                {
                    return;
                }
            }

            PostQuitMessage(0);
        }

        /// <summary>
        /// Gets the next message, runs it through the message filters and dispatches it
        /// </summary>
        static bool PumpMessage()
        {
            var messageFilters = new ArrayList();
            bool result = GetMessage(out m_message, IntPtr.Zero, 0, 0);
            
            if (!result)
            {
                return false;
            }

            m_dispatchMessage = true;
            messageFilters = (ArrayList)m_messageFilters.Clone();

            lock (m_messageFilters.SyncRoot)
            {
                foreach (IMessageFilter filter in messageFilters)
                {
                    Microsoft.WindowsCE.Forms.Message afMessage = Microsoft.WindowsCE.Forms.Message.Create(m_message.hwnd,
                                                      m_message.message,
                                                      m_message.wParam,
                                                      m_message.lParam);

                    m_dispatchMessage = m_dispatchMessage && !filter.PreFilterMessage(ref afMessage);
                }

                if (m_dispatchMessage)
                {
                    TranslateMessage(out m_message);
                    DispatchMessage(ref m_message);
                }

                return true;
            }
        }

        #endregion

        #region Event Handlers

        static void OnMainFormClosed(object sender, EventArgs e)
        {
            PostQuitMessage(0);
        }


        static void OnChildFormVisibleChange(object sender, EventArgs e)
        {
            int threadHash = (sender as Form).GetHashCode();
            if (m_forms.Keys.Contains(threadHash))
            {
                m_forms[threadHash] = true;
            }
        }


        //Unless something else cancelled the close, mark this form as closed and keep it open until its modal loop ends
        static void OnModalFormClosing(object sender, CancelEventArgs e)
        {
            bool cancel = e.Cancel;

            if (cancel)
            {
                return;
            }

            OnChildFormVisibleChange(sender, e);
            e.Cancel = true;
        }

        #endregion

        internal class ThreadWindows
        {
            private static readonly ILog m_log = LogManager.GetLogger(typeof(ThreadWindows));
            private const uint GW_HWNDFIRST = 0;
            private const uint GW_HWNDNEXT = 2;
            private readonly IntPtr m_parent;
            int numFound;
            WindowHolder[] m_windows = new WindowHolder[16];
            internal ThreadWindows m_prevForm;

            [DllImport("coredll.dll")]
            static extern IntPtr EnableWindow(IntPtr hWnd, bool enable);

            [DllImport("coredll.dll")]
            static extern bool IsWindowEnabled(IntPtr hWnd);

            [DllImport("coredll.dll")]
            static extern bool IsWindowVisible(IntPtr hWnd);

            [DllImport("coredll.dll")]
            static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

            [DllImport("coredll.dll")]
            internal static extern IntPtr GetParent(IntPtr hWnd);

            [DllImport("coredll.dll")]
            static extern int GetWindowThreadProcessId(IntPtr hWnd, IntPtr processId);


            struct WindowHolder
            {
                public WindowHolder(IntPtr hwnd, int formHashCode)
                {
                    Hwnd = hwnd;
                    FormHashCode = formHashCode;
                }
                public IntPtr Hwnd;
                public int FormHashCode;
            }

            public ThreadWindows(IntPtr parent)
            {            
                m_parent = parent;
                FindAppWindows();
            }

            public void EnableApplicationWindows(bool state)
            {
                foreach (WindowHolder win in m_windows)
                {
                    IntPtr hwnd = win.Hwnd;
                    var formHash = win.FormHashCode;

                    if (hwnd == IntPtr.Zero)
                    {
                        continue;
                    }

                    if (formHash != 0)
                    {
                        Form f = Peldevio.ApplicationFramework.Common.PeldevioFormsWithHandles.Find(x => x.GetHashCode() == formHash);

                        if (f != null)
                        {
                            hwnd = f.Handle;
                        }
                    }

                    if (ApplicationCE.IsWindow(hwnd))
                    {
                        EnableWindow(hwnd, state);
                    }
                }
            }

            private static IntPtr FindOwnerWindow(IntPtr hwnd)
            {
                for (; ; )
                {
                    IntPtr owner = ThreadWindows.GetParent(hwnd);
                    if (owner == IntPtr.Zero)
                    {
                        break;
                    }
                    hwnd = owner;
                }
                return hwnd;
            }

            /**
            * FindAppWindows() will find all windows owned by the same process who is the owner of hWnd.  
            * We place a limit on the max likely amount of top-level windows in one application and automatically
            * reallocate the Handle array during this routine if it is exceeded.
            */
            void FindAppWindows()
            {
                IntPtr hThisWindow;

                hThisWindow = ThreadWindows.FindOwnerWindow(m_parent);
                int procId = GetWindowThreadProcessId(m_parent, IntPtr.Zero);

                hThisWindow = GetWindow(hThisWindow, GW_HWNDFIRST);

                do
                {
                    if (hThisWindow != m_parent && GetWindowThreadProcessId(hThisWindow, IntPtr.Zero) == procId)
                    {
                        if (IsWindowEnabled(hThisWindow) && IsWindowVisible(hThisWindow))
                        {
                            if (m_windows.Length == numFound)
                            {
                                WindowHolder[] temp = new WindowHolder[numFound * 2];
                                Array.Copy(m_windows, 0, temp, 0, numFound);
                                m_windows = temp;
                            }

                            // add the window
                            m_windows[numFound].Hwnd = hThisWindow;

                            Form f = Peldevio.ApplicationFramework.Common.PeldevioFormsWithHandles.Find(x => x.Handle == hThisWindow);

                            m_windows[numFound].FormHashCode = (f == null) ? 0 : f.GetHashCode();

                            ++numFound; // get ready for another one
                        }
                    }
                    hThisWindow = GetWindow(hThisWindow, GW_HWNDNEXT);
                }
                while (hThisWindow != IntPtr.Zero);
            }
        }
    }
}
