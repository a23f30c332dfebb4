/*
 * On Windows CE it creates a message queue and asks the OS to post power notifications to it. A
 * background thread waits on the queue, reads each message and raises BacklightTurnedOn or
 * BacklightTurnedOff when the message's second four-byte field equals one of two state constants.
 * Start must be called after construction to begin listening. Stop sets a flag, waits for the
 * thread and then releases both native handles. On other platforms the constructor returns early
 * with no thread, so Start and Stop do nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Backlight
{
    /// <summary>
    /// WinCE power notification
    /// </summary>
    public class PowerNotifications
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PowerNotifications));
        /// <summary>
        /// Both handles stay IntPtr.Zero when not on Windows CE or when setup throws before they
        /// are assigned.
        /// </summary>
        private readonly IntPtr _hHandle = IntPtr.Zero;
        private readonly IntPtr _msgQueue = IntPtr.Zero;
        private readonly Thread _thread;
        /// <summary>
        /// Set by Stop on the caller's thread and polled by the worker through KeepGoing.
        /// </summary>
        private bool _stop;
        #region Events 

        public event EventHandler BacklightTurnedOn;
        /// <summary>
        /// Both events fire on the worker thread with a null sender, so handlers must marshal to a
        /// UI thread themselves.
        /// </summary>
        private void OnBacklightTurnedOn()
        {
            if (BacklightTurnedOn != null)
                BacklightTurnedOn(null, EventArgs.Empty);
        }

        public event EventHandler BacklightTurnedOff;
        private void OnBacklightTurnedOff()
        {
            if (BacklightTurnedOff != null)
                BacklightTurnedOff(null, EventArgs.Empty);
        }

        #endregion

        #region Methods/Functions 

        private const uint POWER_STATE_ON = 0x12010000;
        private const uint POWER_STATE_OFF = 0x10010000;

        /// <summary>
        /// Creates a new instance of the PowerNotifications class
        /// </summary>
        /// <returns>A new instance of PowerNotifications class</returns>
        public PowerNotifications()
        {
            try
            {
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    return;

                var options = new MsgQOptions();
                // The native call expects the structure's marshaled size in its first field.
                options.m_Size = (uint)Marshal.SizeOf(options);
                options.m_Flags = 0;
                options.m_MaxMessages = 20;
                // The 10000-byte maximum message size matches the read buffer allocated in
                // TaskProc.
                options.m_MaxMessage = 10000;
                options.m_ReadAccess = true;
                _msgQueue = CreateMsgQueue(null, ref options);
                // uint.MaxValue sets every flag bit, requesting all notification types; messages
                // that match neither constant are ignored later.
                _hHandle = RequestPowerNotifications(_msgQueue, uint.MaxValue);
                // The thread is created but not started; Start must be called, and only once,
                // since a Thread cannot be restarted.
                _thread = new Thread(TaskProc);
                _thread.Name = "PeldevioPowerNotifications";
            }
            catch (Exception err)
            {
                // Failures are logged and swallowed, leaving whatever handles and thread were
                // assigned before the exception.
                Log.Error(err.Message, err);
            }
        }

        [DllImport("coredll.dll")]
        private static extern IntPtr RequestPowerNotifications(IntPtr hMsgQ, uint Flags);

        [DllImport("coredll.dll")]
        private static extern int StopPowerNotifications(IntPtr hPowerNotify);

        [DllImport("coredll.dll")]
        private static extern uint WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

        [DllImport("coredll.dll")]
        private extern static IntPtr CreateMsgQueue(string name, ref MsgQOptions options);

        [DllImport("coredll.dll")]
        private extern static Int32 CloseMsgQueue(IntPtr handle);

        [DllImport("coredll.dll")]
        private extern static bool ReadMsgQueue(IntPtr handle, Byte[] buffer, uint bufferSize, ref uint bytesRead, int timeout, ref uint flags);

        /// <summary>
        /// Start raising notification for power events
        /// </summary>
        public void Start()
        {
            if (_thread != null)
                _thread.Start();
        }

        /// <summary>
        /// Stop raising notification for power events
        /// </summary>
        public void Stop()
        {
            if (_thread != null)
            {
                _stop = true;
                // The join normally finishes within about one second, because the worker rechecks
                // the flag after each 1000 ms wait.
                _thread.Join();
                // Handles are released only after the worker has exited, so it never reads from a
                // closed queue.
                StopPowerNotifications(_hHandle);
                CloseMsgQueue(_msgQueue);
            }
        }

        private void HandlePowerNotification(uint msg)
        {
            switch (msg)
            {
                case POWER_STATE_ON:
                    OnBacklightTurnedOn();
                    break;
                case POWER_STATE_OFF:
                    OnBacklightTurnedOff();
                    break;
            }
        }

        private void TaskProc()
        {
            const int MSG_BUFFER_SIZE = 10000;
            uint dwRead = 0;
            uint dwFlags = 0;
            var buffer = new byte[MSG_BUFFER_SIZE];

            try
            {
                while (KeepGoing)
                {
                    // A zero result means the queue is signaled; the one-second timeout lets the
                    // loop notice shutdown.
                    uint waitResult = WaitForSingleObject(_msgQueue, 1000);

                    if (KeepGoing && waitResult == 0)
                    {
                        // The infinite timeout does not block here because the wait just reported
                        // a pending message.
                        ReadMsgQueue(_msgQueue, buffer, (uint)buffer.Length, ref dwRead, -1, ref dwFlags);
                        // Offset 4 skips the first 32-bit field and reads the second as the state
                        // value.
                        var msg = GetUInt(buffer, 4);
                        HandlePowerNotification(msg);
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception ends the worker after logging, and no further events are raised.
                Log.Error(err.Message, err);
            }
        }

        private bool KeepGoing
        {
            get
            {
                return !_stop && !ApplicationCE.CloseThreads;
            }
        }
        private uint GetUInt(byte[] bArray, int nStart)
        {
            // Assembles four bytes little-endian; bytes 00 00 01 12 at nStart give 0x12010000,
            // which equals POWER_STATE_ON.
            return (UInt32)((UInt32)0 + (UInt32)bArray[nStart + 0] + (UInt32)((UInt32)bArray[nStart + 1] * 256) + (UInt32)((UInt32)bArray[nStart + 2] * 256 * 256) + (UInt32)((UInt32)bArray[nStart + 3] * 256 * 256 * 256)); //0x1000000
        }

        #endregion

        #region Associated Structures 

        /// <summary>
        /// The field order and types must mirror the native structure; the bool marshals as a
        /// four-byte Win32 BOOL by default.
        /// </summary>
        public struct MsgQOptions
        {
            public uint m_Size;
            public uint m_Flags;
            public uint m_MaxMessages;
            public uint m_MaxMessage;
            public bool m_ReadAccess;
        }

        #endregion

    }
}
