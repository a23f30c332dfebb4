using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The operating system calls the runtime makes: windows and messages, drawing, handles and
    /// files, time and time zones, memory and storage, input methods and the on-screen keyboard.
    /// Each takes and returns what the native call of the same name does.
    /// </summary>
    public interface INativeAPI
    {
        #region Windows and messages

        IntPtr FindWindow(string className, string windowName);

        IntPtr GetActiveWindow();

        IntPtr GetParent(IntPtr hWnd);

        IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        IntPtr GetWindowLong(IntPtr hWnd, GWL_STYLE index);

        IntPtr SetWindowLong(IntPtr hWnd, GWL_STYLE index, IntPtr newLong);

        bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags flags);

        bool ShowWindow(IntPtr hWnd, int cmdShow);

        bool IsWindowVisible(IntPtr hWnd);

        int SetWindowRgn(IntPtr hWnd, IntPtr hRgn, bool redraw);

        IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        bool GetCaretPos(ref System.Drawing.Point point);

        void keybd_event(byte virtualKey, byte scanCode, uint flags, uint extraInfo);

        IntPtr GetForegroundWindow();

        bool SetForegroundWindow(IntPtr hWnd);

        IntPtr ShellExecute(IntPtr hWnd, string operation, string file, string parameters, string directory, ShowCommands showCommand);

        bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue);

        bool Wow64RevertWow64FsRedirection(IntPtr oldValue);

        void SetRenderingMode();

        void SetScrollbarWidthToWide();

        #endregion

        #region Drawing

        IntPtr CreateRectRgn(int left, int top, int right, int bottom);

        int CombineRgn(IntPtr hDestRgn, IntPtr hSrcRgn1, IntPtr hSrcRgn2, CombineRgnStyles combineMode);

        bool DeleteObject(IntPtr hObject);

        IntPtr SelectObject(IntPtr hdc, IntPtr hObject);

        int DrawText(IntPtr hdc, string text, int count, ref SimpleRect rect, DrawTextFlags format);

        void CloseBitmap(IntPtr hBitmap);

        #endregion

        #region Handles, events, files and libraries

        bool CloseHandle(IntPtr handle);

        IntPtr CreateEvent(IntPtr eventAttributes, bool manualReset, bool initialState, string name);

        bool EventModify(IntPtr hEvent, EVENT_MODIFY function);

        IntPtr CreateMutex(IntPtr mutexAttributes, bool initialOwner, string name);

        bool ReleaseMutex(IntPtr hMutex);

        int WaitForSingleObject(IntPtr handle, uint milliseconds);

        IntPtr CreateFile(string fileName, int desiredAccess, int shareMode, IntPtr securityAttributes, int creationDisposition, int flagsAndAttributes, IntPtr templateFile);

        bool DeviceIoControl(IntPtr hDevice, uint ioControlCode, IntPtr inBuffer, int inBufferSize, ref long outBuffer, int outBufferSize, ref int bytesReturned, IntPtr overlapped);

        IntPtr CreateMsgQueue(string name, ref MSGQUEUEOPTIONS options);

        bool ReadMsgQueue(IntPtr hMsgQueue, ref string message, uint timeout, ref uint flags);

        bool CloseMsgQueue(IntPtr hMsgQueue);

        IntPtr LoadLibrary(string fileName);

        IntPtr GetProcAddress(IntPtr hModule, string procName);

        bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Registers (or, with register false, unregisters) a COM library; returns the native result.
        /// </summary>
        int RegisterDll(bool register, string filePath);

        bool CeRunAppAtEvent(string appName, int whichEvent);

        int SetSystemPowerState(string systemState, POWER_STATE state, POWER_STATE_OPTIONS options);

        bool TimeBeginPeriod(uint periodMilliseconds);

        void ClearJitHeapSynchronized();

        int GetTotalProcessors();

        #endregion

        #region Time, time zones and locales

        void GetSystemTime(ref SYSTEMTIME systemTime);

        bool SetSystemTime(ref SYSTEMTIME systemTime);

        bool SetLocalTime(ref SYSTEMTIME systemTime);

        int GetTimeZoneInformation(out TIME_ZONE_INFORMATION timeZoneInformation);

        bool SetTimeZoneInformation(ref TIME_ZONE_INFORMATION timeZoneInformation);

        void SetTimeZoneInformationByID(uint id);

        /// <summary>
        /// Fills the buffer with up to count time zones and returns how many there are; a zero
        /// buffer only counts them.
        /// </summary>
        uint GetTimeZoneList(IntPtr buffer, uint count);

        bool EnumSystemLocales(SystemLocalesEnumDelegate callback, SystemLocalesFlags flags);

        void SetUserDefaultLCID(ulong lcid);

        #endregion

        #region Memory and storage

        bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX memoryStatus);

        bool GetStoreInformation(ref STORE_INFORMATION storeInformation);

        bool GetDiskFreeSpaceEx(string directoryName, ref FREEDISKSPACE freeDiskSpace);

        int GetDiskClusterSize(string path);

        int GetRamDiskSize();

        SysMemResult SetRamDiskSize(int bytes);

        #endregion

        #region Users

        bool NTLMEnumUser(int entryNumber, byte[] buffer, ref int bufferSize);

        bool NTLMSetUserInfo(string userName, string password);

        bool NTLMDeleteUser(string userName);

        #endregion

        #region Input methods and on-screen keyboard

        bool ActivateKeyboardLayout(int hkl, uint flags);

        IntPtr ImmGetContext(IntPtr hWnd);

        bool ImmReleaseContext(IntPtr hWnd, IntPtr hImc);

        bool ImmSetConversionStatus(IntPtr hImc, int conversion, int sentence);

        void SetImeOpenStatus(bool open);

        void ShowWindowsOnScreenKeyboard(ShowOnScreenKeyboardFlags flags);

        bool IsWindowsOnScreenKeyboardVisible();

        void SetPositionOnWindowsOnScreenKeyboard(RECT rect);

        #endregion

        /// <summary>
        /// Sends a mouse input (e.g. a left button press) at the screen point x, y.
        /// </summary>
        void SendMouseInput(INPUT_FLAGS flags, int x, int y);
    }
}
