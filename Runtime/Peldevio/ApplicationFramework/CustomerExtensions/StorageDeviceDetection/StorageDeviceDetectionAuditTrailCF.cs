using System;
using System.Runtime.InteropServices;
using System.Threading;
using Core.Api.Application;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Engine.Instantiation;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.StorageDeviceDetection
{
    /// <summary>
    /// Internal framework class which listens to BEDeviceDetectMsg message queue
    /// </summary>
    public partial class StorageDeviceDetectionAuditTrailCF
    {
        #region - Private Fields -

        private readonly ILazy<INativeAPI> _nativeApiService;
        private readonly ILazy<IRootComponentServiceSetup> _rootComponentService;
        private readonly ILazy<IAuditTrailService> _auditTrailService;
        private readonly ILazy<ICoreApplication> _coreApplication;

        //This is the name of the queue where the NF sends the event
        private static readonly string _msgQueueName = "BEDeviceDetectMsg";

        //The event name to be sent by the NF
        private static readonly string _msgQueueEventInsert = "Insert";
        private static readonly string _msgQueueEventRemove = "Remove";
        /// <summary>
        /// At most 5 messages can wait unread in the queue at once.
        /// </summary>
        private static readonly uint _msgQueueSize = 5;
        private static readonly uint _msgQueueMsgLength = 512;
        /// <summary>
        /// Each message holds up to 512 characters, and the queue size is given in bytes, so the 2
        /// bytes per UTF-16 character give 1024.
        /// </summary>
        private static readonly uint _msgQueueMsgSize = 2 * _msgQueueMsgLength;
        /// <summary>
        /// Matched as case-insensitive substrings of the device description, so "USB Hard Disk"
        /// passes while "USB Device" does not.
        /// </summary>
        private static readonly string[] _msgQueueStorageDeviceWhiteList = new string[] { "Hard Disk", "Storage Card" };

        /// <summary>
        /// Stays IntPtr.Zero until the queue is created; Dispose closes it only when it is
        /// non-zero.
        /// </summary>
        private IntPtr _msgQueueHandler = IntPtr.Zero;
        private Thread _msgQueueListenerThread = null;

        #endregion

        #region - Public Constructor -

        /// <summary>
        /// Constructor
        /// </summary>
        public StorageDeviceDetectionAuditTrailCF()
            : this(
                ServiceContainerCF.GetServiceLazy<INativeAPI>(),
                ServiceContainerCF.GetServiceLazy<IRootComponentServiceSetup>(),
                ServiceContainerCF.GetServiceLazy<IAuditTrailService>(),
                ServiceContainerCF.GetServiceLazy<ICoreApplication>())
        { }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// The injected services are lazy, so none of them is resolved until it is first used.
        /// </summary>
        public StorageDeviceDetectionAuditTrailCF(
            ILazy<INativeAPI> nativeApiService,
            ILazy<IRootComponentServiceSetup> rootComponentService,
            ILazy<IAuditTrailService> auditTrailService,
            ILazy<ICoreApplication> coreApplication)
        {
            _nativeApiService = nativeApiService;
            _rootComponentService = rootComponentService;
            _auditTrailService = auditTrailService;
            _coreApplication = coreApplication;
        }

        /// <summary>
        /// Explicitly closes the message queue
        /// </summary>
        public virtual void Dispose()
        {
            //Not supported in simulator
            if (_coreApplication.Value.IsInSimulationMode)
            {
                // Nothing was subscribed or opened in simulation mode, so there is nothing to
                // release.
                return;
            }

            //Unsubscribe from project loaded event
            _rootComponentService.Value.ConfigurationLoading -= RootComponentService_ConfigurationLoading;

            // Closing the handle is also what makes a blocking read return false, which ends the
            // listener loop.
            if (_msgQueueHandler != IntPtr.Zero)
            {
                _nativeApiService.Value.CloseMsgQueue(_msgQueueHandler);
            }
        }

        /// <summary>
        /// Register handler to initialize the message queue & starts listening after project is loaded
        /// </summary>
        public virtual void InitializeListeners()
        {
            //Not supported in simulator
            if (_coreApplication.Value.IsInSimulationMode)
            {
                // The message queue is not available in the simulator, so no handler is registered
                // and the queue is never opened.
                return;
            }

            //Handle project loaded event to ensure tools did not haltProject
            _rootComponentService.Value.ConfigurationLoading += RootComponentService_ConfigurationLoading;
        }

        /// <summary>
        /// Check if the device type of the storage device is in the white list
        /// </summary>
        /// <param name="whiteList">Whitelist within storage device</param>
        /// <param name="deviceName">Device description</param>
        /// <returns>True - if the device type is supported / False</returns>
        public bool IsValidDeviceType(string[] whiteList, string deviceName)
        {
            foreach (string deviceType in whiteList)
            {
                // Calls ToUpper on deviceName, so a null description would throw here.
                if (deviceName.ToUpper().Contains(deviceType.ToUpper()))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region - Private Methods -

        /// <summary>
        /// Separates a message and retrieve the flag and device description
        /// </summary>
        /// <param name="message">Message received from message queue</param>
        /// <param name="flag">Flag which indicates the storage device is inserted or removed</param>
        /// <param name="deviceDescription">Storage device description</param>
        /// <param name="mountPoint">Mount point of the storage device</param>
        internal void SplitDeviceMessage(string message, out string flag, out string deviceDescription, out string mountPoint)
        {
            flag = "";
            deviceDescription = "";
            mountPoint = "";

            // The null-conditional split leaves all three outputs empty for a null message instead
            // of throwing.
            string[] msg = message?.Split('&');

            // At least a flag and a description are needed; a message with no '&' leaves all three
            // outputs empty.
            if (msg != null && msg.Length > 1)
            {
                flag = msg[0];
                deviceDescription = msg[1];
                // Rejoins the rest so a mount point that contains '&' stays whole, e.g.
                // "Insert&Hard Disk&A&B" gives "A&B"; with only two parts this joins zero items
                // and gives "".
                mountPoint = string.Join("&", msg, 2, msg.Length - 2);
            }
        }

        /// <summary>
        /// The returned handle is IntPtr.Zero when creation fails, which callers check before
        /// listening.
        /// </summary>
        private IntPtr QueueCreate(String queueName)
        {
            //Declare queue option
            var options = new MSGQUEUEOPTIONS
            {
                dwSize = (uint)Marshal.SizeOf(typeof(MSGQUEUEOPTIONS)),
                dwFlags = 2,
                dwMaxMessages = _msgQueueSize,
                cbMaxMessage = _msgQueueMsgSize,
                bReadAccess = true
            };

            return _nativeApiService.Value.CreateMsgQueue(queueName, ref options);
        }

        /// <summary>
        /// Returns null without starting a thread when the handle is zero.
        /// </summary>
        private Thread QueueListen(IntPtr msgQueueHandler)
        {
            //Check the message queue handler if it not equals to zero / null, create a thread to listen the message queue
            if (msgQueueHandler != IntPtr.Zero)
            {
                Thread queueListenerThread = new Thread(() => QueueListenLoop(msgQueueHandler));
                queueListenerThread.Start();

                return queueListenerThread;
            }

            return null;
        }

        private void QueueListenLoop(IntPtr msgQueueHandler)
        {
            string message = null;          //The message received
            uint bytesRead = 0;             //Bytes read

            // uint.MaxValue is passed as the timeout, so each read waits until a message arrives;
            // the loop ends only when a read fails.
            while (_nativeApiService.Value.ReadMsgQueue(msgQueueHandler, ref message, uint.MaxValue, ref bytesRead))
            {
                //Message Queue Mechanism
                //  1. Insert storage device, e.g. Write BEDeviceDetectMsg:Insert&USB Device&D:\
                //  2. Remove storage device, e.g. Write BEDeviceDetectMsg:Remove&USB Device&D:
                string flag = "";
                string deviceDescription = "";
                string mountPoint = "";
                SplitDeviceMessage(message, out flag, out deviceDescription, out mountPoint);

                //Only inserted or removed storage devices are handled
                if (flag != _msgQueueEventInsert && flag != _msgQueueEventRemove)
                {
                    // Skips unknown or malformed messages, including those whose flag is empty
                    // after splitting.
                    continue;
                }

                //Check if device is supported
                if (IsValidDeviceType(_msgQueueStorageDeviceWhiteList, deviceDescription))
                {
                    // Only "Insert" counts as inserted; anything reaching this line with another
                    // flag is "Remove".
                    HandleDetectedDevice(flag == _msgQueueEventInsert, deviceDescription, mountPoint);
                }
            }
        }

        #endregion
    }
}
