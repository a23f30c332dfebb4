using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// The operating system calls of a Windows Forms runtime on a desktop (Windows, or Mono on Linux).
    /// Windows are the program's own forms and controls, found by their handles; mutexes, events,
    /// files and regions are .NET objects handed out as handles; libraries are loaded by the
    /// operating system's loader. Calls that only a panel's operating system has (message queues,
    /// object store, RAM disk, NTLM users, system power, the on-screen keyboard) answer as the
    /// native call does where the feature is absent.
    /// </summary>
    public class NativeAPIWinForms : INativeAPI
    {
        #region Fields

        private const int InvalidHandle = -1;
        private const int WaitObject0 = 0;
        private const int WaitAbandoned = 0x80;
        private const int WaitTimeout = 0x102;
        private const int ErrorNotSupported = 50;
        private const int ErrorAlreadyExists = 183;
        private const int GenericRead = unchecked((int)0x80000000);
        private const int GenericWrite = 0x40000000;
        private const int RtldNow = 2;

        /// <summary>
        /// The type that implements the calls where the program runs off a panel (desktop, simulation).
        /// </summary>
        public static readonly string IdentifierEmulator = typeof(NativeAPIWinForms).AssemblyQualifiedName;

        /// <summary>
        /// The type that implements the calls on a panel; no other implementation is built here.
        /// </summary>
        public static readonly string IdentifierService = typeof(NativeAPIWinForms).AssemblyQualifiedName;

        private readonly Dictionary<IntPtr, object> m_Objects = new Dictionary<IntPtr, object>();
        private int m_LastHandle = 0x1000;

        #endregion

        #region Theme and rendering

        /// <summary>
        /// Which parts of the windows the visual styles (themes) draw; the values are those of the
        /// native theme flags.
        /// </summary>
        protected enum ThemeAppProperties
        {
            None = 0,
            ThemeAware = 3
        }

        /// <summary>
        /// Sets which parts of the program's windows are drawn with the visual styles.
        /// </summary>
        protected void SetThemeAppProperties(ThemeAppProperties properties)
        {
            Application.VisualStyleState = (VisualStyleState)properties;
        }

        /// <summary>
        /// Draws the windows without visual themes.
        /// </summary>
        protected virtual void SetRenderingMode()
        {
            SetThemeAppProperties(ThemeAppProperties.None);
        }

        void INativeAPI.SetRenderingMode()
        {
            SetRenderingMode();
        }

        public void SetScrollbarWidthToWide()
        {
            // The scroll bar width is a system metric that Windows Forms only reads.
        }

        #endregion

        #region Handles

        private IntPtr AddObject(object value)
        {
            lock (m_Objects)
            {
                var handle = new IntPtr(++m_LastHandle);
                m_Objects.Add(handle, value);
                return handle;
            }
        }

        private T GetObject<T>(IntPtr handle) where T : class
        {
            lock (m_Objects)
            {
                object value;
                return m_Objects.TryGetValue(handle, out value) ? value as T : null;
            }
        }

        public bool CloseHandle(IntPtr handle)
        {
            object value;
            lock (m_Objects)
            {
                if (!m_Objects.TryGetValue(handle, out value))
                {
                    return false;
                }
                m_Objects.Remove(handle);
            }

            var disposable = value as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
            return true;
        }

        #endregion

        #region Windows and messages

        private static Control FromHandle(IntPtr hWnd)
        {
            return hWnd == IntPtr.Zero ? null : Control.FromHandle(hWnd);
        }

        private static IntPtr HandleOf(Control control)
        {
            return control == null ? IntPtr.Zero : control.Handle;
        }

        public IntPtr FindWindow(string className, string windowName)
        {
            foreach (Form form in Application.OpenForms)
            {
                if (windowName == null || form.Text == windowName)
                {
                    return form.Handle;
                }
            }
            return IntPtr.Zero;
        }

        public IntPtr GetActiveWindow()
        {
            return HandleOf(Form.ActiveForm);
        }

        public IntPtr GetParent(IntPtr hWnd)
        {
            Control control = FromHandle(hWnd);
            return control == null ? IntPtr.Zero : HandleOf(control.Parent);
        }

        public IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent)
        {
            Control child = FromHandle(hWndChild);
            if (child == null)
            {
                return IntPtr.Zero;
            }

            IntPtr previous = HandleOf(child.Parent);
            child.Parent = FromHandle(hWndNewParent);
            return previous;
        }

        public IntPtr GetWindowLong(IntPtr hWnd, GWL_STYLE index)
        {
            // Windows Forms keeps the window styles to itself.
            return IntPtr.Zero;
        }

        public IntPtr SetWindowLong(IntPtr hWnd, GWL_STYLE index, IntPtr newLong)
        {
            return IntPtr.Zero;
        }

        public bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags)
        {
            Control control = FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }

            BoundsSpecified bounds = BoundsSpecified.None;
            if ((flags & SetWindowPosFlags.SWP_NOMOVE) == 0)
            {
                bounds |= BoundsSpecified.Location;
            }
            if ((flags & SetWindowPosFlags.SWP_NOSIZE) == 0)
            {
                bounds |= BoundsSpecified.Size;
            }
            control.SetBounds(x, y, cx, cy, bounds);

            if ((flags & SetWindowPosFlags.SWP_SHOWWINDOW) != 0)
            {
                control.Visible = true;
            }
            if ((flags & SetWindowPosFlags.SWP_HIDEWINDOW) != 0)
            {
                control.Visible = false;
            }
            if ((flags & SetWindowPosFlags.SWP_NOZORDER) == 0 && hWndInsertAfter == IntPtr.Zero)
            {
                control.BringToFront();
            }
            return true;
        }

        public bool ShowWindow(IntPtr hWnd, int cmdShow)
        {
            Control control = FromHandle(hWnd);
            if (control == null)
            {
                return false;
            }

            bool wasVisible = control.Visible;
            control.Visible = cmdShow != 0;
            return wasVisible;
        }

        public bool IsWindowVisible(IntPtr hWnd)
        {
            Control control = FromHandle(hWnd);
            return control != null && control.Visible;
        }

        public int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool redraw)
        {
            Control control = FromHandle(hWnd);
            if (control == null)
            {
                return 0;
            }

            Region region = GetObject<Region>(hRgn);
            control.Region = region == null ? null : region.Clone();
            if (redraw)
            {
                control.Invalidate();
            }
            return 1;
        }

        public IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            // Messages go to the program's own windows only; none of them answers a raw message.
            return IntPtr.Zero;
        }

        public IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref COPYDATASTRUCT lParam)
        {
            return IntPtr.Zero;
        }

        public bool GetCaretPos(ref Point point)
        {
            // Windows Forms does not expose the native caret: report the position Win32 gives when there is no usable caret.
            point = new Point(-20000, -20000);
            return false;
        }

        public void keybd_event(byte virtualKey, byte scanCode, uint flags, uint extraInfo)
        {
            // Synthesised key strokes need the native input queue, which Windows Forms does not expose.
        }

        public IntPtr GetForegroundWindow()
        {
            return HandleOf(Form.ActiveForm);
        }

        public bool SetForegroundWindow(IntPtr hWnd)
        {
            var form = FromHandle(hWnd) as Form;
            if (form == null)
            {
                return false;
            }

            form.Activate();
            return true;
        }

        /// <summary>
        /// Starts <paramref name="file"/> through the shell: a value above 32 when it started, else the
        /// shell's "file not found" (2).
        /// </summary>
        public IntPtr ShellExecute(IntPtr hWnd, string operation, string file, string parameters, string directory, ShowCommands showCommand)
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo(file, parameters ?? string.Empty)
            {
                UseShellExecute = true,
                Verb = operation,
                WorkingDirectory = directory ?? string.Empty
            };
            try
            {
                System.Diagnostics.Process.Start(startInfo);
                return new IntPtr(33);
            }
            catch (Exception exception) when (exception is System.ComponentModel.Win32Exception || exception is FileNotFoundException || exception is InvalidOperationException)
            {
                return new IntPtr(2);
            }
        }

        public bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue)
        {
            // File system redirection exists only for 32-bit programs on 64-bit Windows.
            return false;
        }

        public bool Wow64RevertWow64FsRedirection(IntPtr oldValue)
        {
            return false;
        }

        #endregion

        #region Drawing

        public IntPtr CreateRectRgn(int left, int top, int right, int bottom)
        {
            return AddObject(new Region(Rectangle.FromLTRB(left, top, right, bottom)));
        }

        public int CombineRgn(IntPtr hDestRgn, IntPtr hSrcRgn1, IntPtr hSrcRgn2, CombineRgnStyles combineMode)
        {
            Region source1 = GetObject<Region>(hSrcRgn1);
            Region source2 = GetObject<Region>(hSrcRgn2);
            if (source1 == null || GetObject<Region>(hDestRgn) == null)
            {
                return 0;
            }

            Region result = source1.Clone();
            switch (combineMode)
            {
                case CombineRgnStyles.RGN_AND:
                    result.Intersect(source2);
                    break;
                case CombineRgnStyles.RGN_OR:
                    result.Union(source2);
                    break;
                case CombineRgnStyles.RGN_XOR:
                    result.Xor(source2);
                    break;
                case CombineRgnStyles.RGN_DIFF:
                    result.Exclude(source2);
                    break;
            }

            lock (m_Objects)
            {
                m_Objects[hDestRgn] = result;
            }
            // COMPLEXREGION: the result is not tested for being empty or a single rectangle.
            return 3;
        }

        public bool DeleteObject(IntPtr hObject)
        {
            return CloseHandle(hObject);
        }

        public IntPtr SelectObject(IntPtr hdc, IntPtr hObject)
        {
            // Device contexts are native; Windows Forms draws through Graphics.
            return IntPtr.Zero;
        }

        public int DrawText(IntPtr hdc, string text, int count, ref SimpleRect rect, DrawTextFlags format)
        {
            return 0;
        }

        public void CloseBitmap(IntPtr hBitmap)
        {
            CloseHandle(hBitmap);
        }

        #endregion

        #region Handles, events, files and libraries

        public IntPtr CreateEvent(IntPtr eventAttributes, bool manualReset, bool initialState, string name)
        {
            return AddObject(new EventWaitHandle(initialState, manualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset, name));
        }

        public bool EventModify(IntPtr hEvent, EVENT_MODIFY function)
        {
            var waitHandle = GetObject<EventWaitHandle>(hEvent);
            if (waitHandle == null)
            {
                return false;
            }

            if (function == EVENT_MODIFY.RESET)
            {
                return waitHandle.Reset();
            }

            waitHandle.Set();
            if (function == EVENT_MODIFY.PULSE)
            {
                waitHandle.Reset();
            }
            return true;
        }

        /// <summary>
        /// Creates the named mutex, or opens it where it exists: the last error (Marshal.GetLastWin32Error)
        /// is then ERROR_ALREADY_EXISTS, else 0.
        /// </summary>
        public IntPtr CreateMutex(IntPtr mutexAttributes, bool initialOwner, string name)
        {
            bool createdNew;
            var mutex = new Mutex(initialOwner, name, out createdNew);
            IntPtr handle = AddObject(mutex);
            SetLastError(createdNew ? 0 : ErrorAlreadyExists);
            return handle;
        }

        /// <summary>
        /// Sets the error code that Marshal.GetLastWin32Error reports next, as a native call does.
        /// </summary>
        private static void SetLastError(int errorCode)
        {
            if (IsWindows)
            {
                NativeMethods.SetLastError(errorCode);
                return;
            }

            // The runtime takes the last error from errno after a call marked SetLastError.
            Marshal.WriteInt32(NativeMethods.__errno_location(), errorCode);
            NativeMethods.getpid();
        }

        public bool ReleaseMutex(IntPtr hMutex)
        {
            var mutex = GetObject<Mutex>(hMutex);
            if (mutex == null)
            {
                return false;
            }

            try
            {
                mutex.ReleaseMutex();
                return true;
            }
            catch (ApplicationException)
            {
                // Not owned by this thread.
                return false;
            }
        }

        public int WaitForSingleObject(IntPtr handle, uint milliseconds)
        {
            var waitHandle = GetObject<WaitHandle>(handle);
            if (waitHandle == null)
            {
                return InvalidHandle;
            }

            try
            {
                int timeout = milliseconds == uint.MaxValue ? Timeout.Infinite : (int)Math.Min(milliseconds, int.MaxValue);
                return waitHandle.WaitOne(timeout) ? WaitObject0 : WaitTimeout;
            }
            catch (AbandonedMutexException)
            {
                return WaitAbandoned;
            }
        }

        /// <summary>
        /// Opens a file. The creation disposition (1 create new ... 5 truncate existing) and the share
        /// flags have the values of FileMode and FileShare.
        /// </summary>
        public IntPtr CreateFile(string fileName, int desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile)
        {
            FileAccess access = (desiredAccess & GenericWrite) != 0
                ? ((desiredAccess & GenericRead) != 0 ? FileAccess.ReadWrite : FileAccess.Write)
                : FileAccess.Read;
            try
            {
                return AddObject(new FileStream(fileName, (FileMode)creationDisposition, access, (FileShare)shareMode));
            }
            catch (Exception exception)
            {
                if (exception is IOException || exception is UnauthorizedAccessException || exception is ArgumentException || exception is NotSupportedException)
                {
                    return new IntPtr(InvalidHandle);
                }
                throw;
            }
        }

        public bool DeviceIoControl(IntPtr hDevice, uint ioControlCode, IntPtr inBuffer, int inBufferSize, ref long outBuffer, int outBufferSize, ref int bytesReturned, IntPtr overlapped)
        {
            // A file opened here is a plain file: no driver answers control codes.
            bytesReturned = 0;
            return false;
        }

        public IntPtr CreateMsgQueue(string name, ref MSGQUEUEOPTIONS options)
        {
            return IntPtr.Zero;
        }

        public bool ReadMsgQueue(IntPtr hMsgQueue, ref string message, uint timeout, ref uint flags)
        {
            return false;
        }

        public bool CloseMsgQueue(IntPtr hMsgQueue)
        {
            return false;
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public IntPtr LoadLibrary(string fileName)
        {
            return IsWindows ? NativeMethods.LoadLibrary(fileName) : NativeMethods.dlopen(fileName, RtldNow);
        }

        public IntPtr GetProcAddress(IntPtr hModule, string procName)
        {
            return IsWindows ? NativeMethods.GetProcAddress(hModule, procName) : NativeMethods.dlsym(hModule, procName);
        }

        public bool FreeLibrary(IntPtr hModule)
        {
            return IsWindows ? NativeMethods.FreeLibrary(hModule) : NativeMethods.dlclose(hModule) == 0;
        }

        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate int RegisterServerFunction();

        /// <summary>
        /// Calls the library's DllRegisterServer (or DllUnregisterServer) and returns its result.
        /// </summary>
        public int RegisterDll(bool register, string filePath)
        {
            IntPtr module = LoadLibrary(filePath);
            if (module == IntPtr.Zero)
            {
                return Marshal.GetHRForLastWin32Error();
            }

            try
            {
                IntPtr function = GetProcAddress(module, register ? "DllRegisterServer" : "DllUnregisterServer");
                if (function == IntPtr.Zero)
                {
                    return unchecked((int)0x80004001);
                }
                return ((RegisterServerFunction)Marshal.GetDelegateForFunctionPointer(function, typeof(RegisterServerFunction)))();
            }
            finally
            {
                FreeLibrary(module);
            }
        }

        public bool CeRunAppAtEvent(string appName, int whichEvent)
        {
            return false;
        }

        public int SetSystemPowerState(string systemState, POWER_STATE state, POWER_STATE_OPTIONS options)
        {
            return ErrorNotSupported;
        }

        public bool TimeBeginPeriod(uint periodMilliseconds)
        {
            // The desktop timers already run at the finest period the system has.
            return true;
        }

        public void ClearJitHeapSynchronized()
        {
            // The desktop runtime manages its code heap itself.
        }

        public int GetTotalProcessors()
        {
            return Environment.ProcessorCount;
        }

        #endregion

        #region Time, time zones and locales

        private static SYSTEMTIME ToSystemTime(DateTime time)
        {
            return new SYSTEMTIME
            {
                year = (short)time.Year,
                month = (short)time.Month,
                dayOfWeek = (short)time.DayOfWeek,
                day = (short)time.Day,
                hour = (short)time.Hour,
                minute = (short)time.Minute,
                second = (short)time.Second,
                milliseconds = (short)time.Millisecond
            };
        }

        public void GetSystemTime(ref SYSTEMTIME systemTime)
        {
            systemTime = ToSystemTime(DateTime.UtcNow);
        }

        public bool SetSystemTime(ref SYSTEMTIME systemTime)
        {
            // The clock of a desktop belongs to its operating system, not to the program.
            return false;
        }

        public bool SetLocalTime(ref SYSTEMTIME systemTime)
        {
            return false;
        }

        /// <summary>
        /// Describes the local time zone (biases in minutes, UTC = local time + bias); returns 0, as
        /// the transition dates are not given.
        /// </summary>
        public int GetTimeZoneInformation(out TIME_ZONE_INFORMATION timeZoneInformation)
        {
            TimeZoneInfo local = TimeZoneInfo.Local;
            TimeSpan daylightDelta = TimeSpan.Zero;
            foreach (TimeZoneInfo.AdjustmentRule rule in local.GetAdjustmentRules())
            {
                if (rule.DateStart <= DateTime.Today && DateTime.Today <= rule.DateEnd)
                {
                    daylightDelta = rule.DaylightDelta;
                }
            }

            timeZoneInformation = new TIME_ZONE_INFORMATION
            {
                Bias = -(int)local.BaseUtcOffset.TotalMinutes,
                StandardName = local.StandardName,
                DaylightName = local.DaylightName,
                DaylightBias = -(int)daylightDelta.TotalMinutes
            };
            return 0;
        }

        public bool SetTimeZoneInformation(ref TIME_ZONE_INFORMATION timeZoneInformation)
        {
            return false;
        }

        public void SetTimeZoneInformationByID(uint id)
        {
            // The time zone of a desktop belongs to its operating system.
        }

        public uint GetTimeZoneList(IntPtr buffer, uint count)
        {
            return 0;
        }

        /// <summary>
        /// Hands each locale identifier, in hexadecimal, to the callback until it returns 0.
        /// </summary>
        public bool EnumSystemLocales(SystemLocalesEnumDelegate callback, SystemLocalesFlags flags)
        {
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (callback(culture.LCID.ToString("X8", CultureInfo.InvariantCulture)) == 0)
                {
                    break;
                }
            }
            return true;
        }

        public void SetUserDefaultLCID(ulong lcid)
        {
            // The user's locale on a desktop belongs to its operating system.
        }

        #endregion

        #region Memory and storage

        public bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX memoryStatus)
        {
            // The desktop runtime has no portable call for the physical memory of the machine.
            return false;
        }

        public bool GetStoreInformation(ref STORE_INFORMATION storeInformation)
        {
            return false;
        }

        public bool GetDiskFreeSpaceEx(string directoryName, ref FREEDISKSPACE freeDiskSpace)
        {
            try
            {
                var drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(directoryName)));
                freeDiskSpace.FreeBytesAvailableToCaller = (ulong)drive.AvailableFreeSpace;
                freeDiskSpace.TotalNumberOfBytes = (ulong)drive.TotalSize;
                freeDiskSpace.TotalNumberOfFreeBytes = (ulong)drive.TotalFreeSpace;
                return true;
            }
            catch (Exception exception)
            {
                if (exception is IOException || exception is ArgumentException || exception is UnauthorizedAccessException)
                {
                    return false;
                }
                throw;
            }
        }

        public int GetDiskClusterSize(string path)
        {
            return 0;
        }

        public int GetRamDiskSize()
        {
            return 0;
        }

        public SysMemResult SetRamDiskSize(int bytes)
        {
            return SysMemResult.SYSMEM_FAILED;
        }

        #endregion

        #region Users

        public bool NTLMEnumUser(int entryNumber, byte[] buffer, ref int bufferSize)
        {
            return false;
        }

        public bool NTLMSetUserInfo(string userName, string password)
        {
            return false;
        }

        public bool NTLMDeleteUser(string userName)
        {
            return false;
        }

        #endregion

        #region Input methods and on-screen keyboard

        public bool ActivateKeyboardLayout(int hkl, uint flags)
        {
            return false;
        }

        public IntPtr ImmGetContext(IntPtr hWnd)
        {
            return IntPtr.Zero;
        }

        public bool ImmReleaseContext(IntPtr hWnd, IntPtr hImc)
        {
            return false;
        }

        public bool ImmSetConversionStatus(IntPtr hImc, int conversion, int sentence)
        {
            return false;
        }

        public void SetImeOpenStatus(bool open)
        {
        }

        public void ShowWindowsOnScreenKeyboard(ShowOnScreenKeyboardFlags flags)
        {
        }

        public bool IsWindowsOnScreenKeyboardVisible()
        {
            return false;
        }

        public void SetPositionOnWindowsOnScreenKeyboard(RECT rect)
        {
        }

        #endregion

        public void SendMouseInput(INPUT_FLAGS flags, int x, int y)
        {
            // The input goes where the cursor is, so the cursor is moved to the point first.
            Cursor.Position = new Point(x, y);
            if (!IsWindows)
            {
                // Synthesised mouse input needs the native input queue, which only Windows gives.
                return;
            }

            var input = new INPUT { type = 0 };
            input.U.mi.dwFlags = (uint)flags;
            NativeMethods.SendInput(1, new[] { input }, INPUT.Size);
        }

        private static class NativeMethods
        {
            [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
            public static extern IntPtr LoadLibrary(string fileName);

            [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
            public static extern IntPtr GetProcAddress(IntPtr module, string procName);

            [DllImport("kernel32", SetLastError = true)]
            public static extern bool FreeLibrary(IntPtr module);

            [DllImport("kernel32", SetLastError = true)]
            public static extern void SetLastError(int errorCode);

            [DllImport("user32", SetLastError = true)]
            public static extern uint SendInput(uint count, INPUT[] inputs, int size);

            [DllImport("libc.so.6")]
            public static extern IntPtr __errno_location();

            [DllImport("libc.so.6", SetLastError = true)]
            public static extern int getpid();

            [DllImport("libdl.so.2")]
            public static extern IntPtr dlopen(string fileName, int flags);

            [DllImport("libdl.so.2")]
            public static extern IntPtr dlsym(IntPtr handle, string symbol);

            [DllImport("libdl.so.2")]
            public static extern int dlclose(IntPtr handle);
        }
    }
}
