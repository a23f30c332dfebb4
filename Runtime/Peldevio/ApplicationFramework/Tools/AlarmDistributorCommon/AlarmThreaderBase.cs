/*
 * Runs one background thread that takes objects from a shared queue in FIFO order and passes each
 * to HandleQueuedObject, pausing between batches. The head is only peeked, so a subclass decides
 * when an object leaves by calling Dequeue. A false result switches the thread to the error wait
 * time and the error batch size. Enqueue signals an event that wakes the idle thread, and Dispose
 * clears the running flag and signals that same event so the loop can exit.
 */
using System;
using System.Collections;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon
{
    public abstract class AlarmThreaderBase : IDisposable
    {
        /// <summary>
        /// Every access locks on the queue itself, shared by Enqueue, Dequeue and the loop.
        /// </summary>
        protected Queue EventQueue;
        protected string ThreadName;
        protected int NormalWaitTime;
        protected int ErrorWaitTime;
        protected int NormalSendItemsBeforeWait;
        protected int ErrorSendItemsBeforeWait;

        /// <summary>
        /// Batch size in effect: how many handled objects the loop allows before it sleeps, reset
        /// from the normal or error value after each result.
        /// </summary>
        private int sendItemCounter;

        private int currentWaitTime;

        // Background thread
        private Thread distributionThread;
        /// <summary>
        /// Stays signalled until the loop resets it on finding the queue empty, so a Set from
        /// Enqueue or Dispose is not lost.
        /// </summary>
        private readonly ManualResetEvent autoResetEvent = new ManualResetEvent(false);

        private bool distributeAlarmThreadIsRunning = true;
        private readonly object distributeAlarmThreadIsRunningLock = new object();

        protected AlarmThreaderBase()
        {
            ThreadName = "AlarmDistributor";
            NormalWaitTime = 500;
            EventQueue = new Queue();
            NormalSendItemsBeforeWait = 10;

            ErrorWaitTime = 1000;
            ErrorSendItemsBeforeWait = 1;
        }

        public void Start()
        {
            distributionThread = new Thread(DistributeAlarms);
            distributionThread.IsBackground = true;
            distributionThread.Start();
            distributionThread.Name = ThreadName;
        }

        public abstract bool HandleQueuedObject(object queuedObject);

        private void DistributeAlarms()
        {
            bool run;
            int counter = 0;

            currentWaitTime = NormalWaitTime;
            sendItemCounter = NormalSendItemsBeforeWait;
            run = !ApplicationCE.CloseThreads;

            while (run)
            {
                // Check event queue for new items to be distributed
                object queueObject = null;
                lock (EventQueue)
                {
                    if (EventQueue.Count > 0)
                    {
                        queueObject = EventQueue.Peek();
                    }
                }

                if (queueObject != null)
                {
                    // With the base defaults, a success keeps batches of 10 with a 500 ms pause. A
                    // failure sets the batch to 1, so the same head object is retried after a 1000
                    // ms sleep each time.
                    if (HandleQueuedObject(queueObject))
                    {
                        currentWaitTime = NormalWaitTime;
                        sendItemCounter = NormalSendItemsBeforeWait;
                    }
                    else
                    {
                        currentWaitTime = ErrorWaitTime;
                        sendItemCounter = ErrorSendItemsBeforeWait;
                    }
                    counter++;
                }

                bool wait = false;
                // The empty check and Reset share the lock that Enqueue holds while it adds and
                // sets. An item added after this block therefore always leaves the event
                // signalled, and WaitOne returns at once.
                lock (EventQueue)
                {
                    if (EventQueue.Count == 0)
                    {
                        autoResetEvent.Reset();
                        EventQueue.TrimToSize();
                        wait = true;
                    }
                }

                if (wait)
                {
                    counter = 0;
                    autoResetEvent.WaitOne();
                }
                else if (counter >= sendItemCounter)
                {
                    counter = 0;
                    Thread.Sleep(currentWaitTime);
                }

                // Read after any wait, so a Dispose that signals the event ends the loop on this
                // pass. ApplicationCE.CloseThreads is also checked here, but it does not wake a
                // waiting thread by itself.
                lock (distributeAlarmThreadIsRunningLock)
                {
                    run = (distributeAlarmThreadIsRunning && !ApplicationCE.CloseThreads);
                }
            }
        }

        /// <summary>
        /// Defaults to the server-side storage; subclasses such as AlarmCallThreader override it.
        /// </summary>
        protected virtual Interfaces.IAlarmDistributorStorage Storage => AlarmDistributorServer.AlarmDistributorServerStorage.Storage;

        protected void Enqueue(object queueObject)
        {
            lock (EventQueue)
            {
                EventQueue.Enqueue(queueObject);
                autoResetEvent.Set();
            }
        }

        protected void Dequeue()
        {
            lock (EventQueue)
            {
                EventQueue.Dequeue();
            }
        }

        public void Dispose()
        {
            lock (distributeAlarmThreadIsRunningLock)
            {
                distributeAlarmThreadIsRunning = false;
            }

            if (distributionThread != null)
            {
                autoResetEvent.Set();
                
                distributionThread.Join(1000);

                distributionThread = null;
            }
        }
    }
}
