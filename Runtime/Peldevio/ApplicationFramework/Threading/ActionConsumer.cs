#region Imports

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Core.Utilities.Utilities;
using log4net;

#endregion

namespace Peldevio.ApplicationFramework.Threading
{
   /// <summary>
   /// Runs items from its internal queue in a separate thread. The created thread has .NET thread priority Normal and is not a background thread.
   /// Instances of this class should never be garbage collected because they spawn threads, and they only terminate and let the runtime
   /// collect when a shutdown is requested.
   /// There is a risk of deadlock if you enqueue synchronous actions (thread communication). To be safe, actual action consumers should use 
   /// timeout settings. This is not enforced by this class, however.
   /// </summary>
   public sealed class ActionConsumer : IActionConsumer, IDisposable
   {
      #region Constructors and Destructor

      /// <summary>
      /// The constructor. Will create a new Thread in the mode Normal and not background thread.
      /// The time critical scope service is retrieved lazily from the service container.
      /// </summary>
      /// <param name="name">The Name for the thread the consumer uses. Must not be empty.</param>
      /// <param name="yieldBetweenJobs">switch for performance reasons(switch to true if the CPU should rest for one millisecond after each job)</param>
      /// <param name="criticalQueueSize">If the queue grows beyond this limit, the ActionConsumer requests a scope from the time critical
      /// scope service while it processes the remaining items.</param>
      /// <param name="priority">The .NET priority the internal thread gets running with. Choose with care.</param>
      public ActionConsumer(string name, int criticalQueueSize = 10, ThreadPriority priority = ThreadPriority.Normal, bool yieldBetweenJobs = false) :
         this(name, ServiceContainerCF.GetServiceLazy<IScopeService>(), criticalQueueSize, priority, yieldBetweenJobs)
      {
      }

      /// <summary>
      /// The constructor. Will create a new Thread in the mode Normal and not background thread.
      /// </summary>
      /// <param name="name">The Name for the thread the consumer uses. Must not be empty.</param>
      /// <param name="yieldBetweenJobs">switch for performance reasons(switch to true if the CPU should rest for one millisecond after each job)</param>
      /// <param name="criticalQueueSize">If the queue grows beyond this limit, the ActionConsumer requests a scope from the time critical
      /// scope service while it processes the remaining items.</param>
      /// <param name="priority">The .NET priority the internal thread gets running with. Choose with care.</param>
      /// <param name="timeCriticalScopeService">The time-critical system scope service.</param>
      public ActionConsumer(string name, ILazy<IScopeService> timeCriticalScopeService, int criticalQueueSize = 10,
         ThreadPriority priority = ThreadPriority.Normal, bool yieldBetweenJobs = false)
      {
         Assert.IsNotNullOrEmpty( name, "Unable to create ActionConsumer without a meaningful name (Threadname is empty)." );
         Assert.IsNotNull( timeCriticalScopeService, "Unable to create ActionConsumer with null system scope service." );

         m_Name = name;
         m_TimeCriticalScopeService = timeCriticalScopeService;
         m_CriticalQueueSize = criticalQueueSize;
         m_YieldBetweenJobs = yieldBetweenJobs;

         m_Thread = new LazyCF<Thread>(() => CreateConsumerThread(name, priority));
      }


      private Thread CreateConsumerThread(string name, ThreadPriority priority)
      {
         // The scope service closes and enters scopes through these callbacks, which pause and resume the processing.

         m_TimeCriticalScopeService.Value.RegisterObserver( new ScopeObserverActions(m_Name, "IActionConsumer.ThreadManager", CloseScope, EnterScope) );

         var result = new Thread(DoWork) { Name = name, Priority = priority, IsBackground = false };
      
         return result;
      }



      #endregion


      /// <summary>
      ///  Adds the given action to the ActionConsumer queue (asynchronous) and executes it in the consumer's thread.
      /// </summary>
      /// <param name="actionToDo">The action to execute.</param>
      /// <param name="actionWhenDone">An optional action, which gets executed after the main action has been executed.</param>
      /// <param name="enqueueOnlyWhenThreadNameDiffers">If this parameter is set to true, the action will only get enqueued if the current thread's name 
      ///  is different from the action consumers name. Otherwise the result is false.</param>
      /// <returns>True, if the action was enqueued.</returns>
      public bool Enqueue(Action actionToDo, Action actionWhenDone = null, bool enqueueOnlyWhenThreadNameDiffers = false)
      {
         if ( m_Disposed || m_GoingDown )
            return false;

         lock ( m_QueueLock )
         {
            CreateThreadWhenRequired();

            if ( enqueueOnlyWhenThreadNameDiffers && Thread.CurrentThread.Name == Name )
               return false;

            m_Queue.Enqueue( new WorkItem
            {
               ActionToDo = actionToDo,
               ActionWhenDone = actionWhenDone
            } );

            m_NonEmptyQueue.Set();
         
            return true;
         }
      }


      /// <summary>
      /// Adds the given action to the ActionConsumer queue (asynchronous) and executes it in the consumer's thread.
      /// </summary>
      /// <param name="actionToDo">The action which shall be executed by the consumer thread.</param>
      /// <param name="actionParameter">The action parameter passed by the consumer thread to the actionToDo-action.</param>
      /// <param name="enqueueOnlyWhenThreadNameDiffers">If this parameter is set to true, the action will only get enqueued if the current thread's name 
      ///  is different from the action consumers name. Otherwise the result is false.</param>
      /// <returns>True, if the action was enqueued.</returns>
      public bool Enqueue(Action<object> actionToDo, object actionParameter, bool enqueueOnlyWhenThreadNameDiffers = false)
      {
         if ( m_Disposed || m_GoingDown )
            return false;

         lock ( m_QueueLock )
         {
            CreateThreadWhenRequired();

            if ( enqueueOnlyWhenThreadNameDiffers && Thread.CurrentThread.Name == Name )
               return false;

            m_Queue.Enqueue( new WorkItem
            {
               ActionWithParameter = actionToDo,
               ActionParameter = actionParameter
            } );

            m_NonEmptyQueue.Set();

            return true;
         }
      }

      /// <summary>
      /// Adds the given action to the ActionConsumer queue (synchronous) and executes it in the consumer's thread.
      /// </summary>
      /// <param name="actionToDo">The action to execute.</param>
      public void EnqueueSync(Action actionToDo)
      {
         if ( m_Disposed || m_GoingDown )
            return;

         using ( var manualResetEvent = new ManualResetEvent( false ) )
         {
            lock ( m_QueueLock )
            {
               CreateThreadWhenRequired();

               m_Queue.Enqueue( new WorkItem
               {
                  ActionToDo = actionToDo,
                  DoneEvent = manualResetEvent
               } );

               m_NonEmptyQueue.Set();
            }

            manualResetEvent.WaitOne();
         }
      }

      /// <summary>
      ///  Returns the current number of elements in the queue.
      /// </summary>
      /// <value>current Queuesize</value>
      public int Count
      {
         get { return m_Queue.Count; }
      }

      /// <summary>
      /// The name of the thread.
      /// </summary>
      public string Name
      {
         get
         {
            return m_Thread.Value.Name;
         }
      }

      /// <summary>
      /// Main work thread method, plays events.
      /// This method disposes the instance when shutdown is requested.
      /// </summary>
      private void DoWork()
      {
         while ( !m_GoingDown )
         {
            // wait for any item to appear
            if ( !m_NonEmptyQueue.WaitOne() )
               continue;

            ProcessQueue();

            if ( m_Queue.Count > m_CriticalQueueSize )
            {
               // The queue has grown beyond its critical size, so the remaining items are processed
               // within a scope of the time critical scope service.
               using ( m_TimeCriticalScopeService.Value.RequestScope( m_Name, "IActionConsumer.Enqueue(Critical)",
                  () => m_ProcessingSwitch.OnScopeEntered(), () => m_ProcessingSwitch.OnScopeExited() ) )
                  ProcessQueue();

               lock ( m_QueueLock )
               {
                  if ( m_Queue.Count == 0 )
                     m_Queue.TrimExcess();
               }
            }
         }

         ourLog.Debug( "The action consumer thread terminates." );

         Dispose();
      }

      /// <summary>
      /// Processes the queued items while not shutting down.
      /// </summary>
      private void ProcessQueue()
      {
         while ( m_Queue.Count > 0 && !m_GoingDown )
         {
            // wait while processing is not allowed
            m_ProcessingSignal.WaitOne();

            WorkItem item;
            lock (m_QueueLock)
            {
               Assert.IsTrue(m_Queue.Count > 0, "The queue was empty. " + ProducerConsumerErroneous);
               item = m_Queue.Dequeue();
               if (!m_GoingDown && m_Queue.Count == 0)
               {
                  // nothing more to do now, wait for more
                  m_NonEmptyQueue.Reset();
               }
            }

            DoAction(item);

            if (m_YieldBetweenJobs)
            {
               // sleep to avoid cpu spinning
               Thread.Sleep(1);
            }
         }
      }

      /// <summary>
      ///  Executes the given action within a try catch block to prevend deadlocks with continued queue processing.
      /// </summary>
      /// <param name="item">The item.</param>
      [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
      static void DoAction(WorkItem item)
      {
         try
         {
            if ( item.ActionToDo != null )
               item.ActionToDo();
            if ( item.ActionWithParameter != null )
               item.ActionWithParameter(item.ActionParameter);
            if ( item.ActionWhenDone != null )
               item.ActionWhenDone();
         }
         catch (Exception ex)
         {
            ourLog.Error(ex.Message, ex);
         }
         finally
         {
            // Notify the waiting job
            if ( item.DoneEvent != null )
               item.DoneEvent.Set();
         }
      }

      /// <summary>
      /// Starts the consumer thread on first use.
      /// </summary>
      private void CreateThreadWhenRequired()
      {
         if (!m_ThreadIsRunning)
         {
            m_Thread.Value.Start();

            // Keep this at the end.
            m_ThreadIsRunning = true;
         }
      }

      private void notifyDisposeActionConsumer()
      {
         m_GoingDown = true;
         m_NonEmptyQueue.Set();
      }


      /// <summary>
      /// Disposes this instance.
      /// </summary>
      public void Dispose()
      {
         if (m_Disposed)
            return;

         if (!m_GoingDown && m_ThreadIsRunning)
         {
            // Terminate the thread, which disposes this instance when it ends.
            notifyDisposeActionConsumer();
            return;
         }

         m_NonEmptyQueue.Close();
         m_ProcessingSignal.Close();
         m_Disposed = true;
      }

      #region Private Fields

      private static readonly ILog ourLog = LogManager.GetLogger(typeof(ActionConsumer));

      private const string ProducerConsumerErroneous = "The implementation of the producer/consumer must be erroneous.";

      private readonly string m_Name;
      private readonly ILazy<IScopeService> m_TimeCriticalScopeService;
      private volatile bool m_ThreadIsRunning;
      private volatile bool m_GoingDown;
      private readonly bool m_YieldBetweenJobs;
      private readonly LazyCF<Thread> m_Thread;
      private readonly Queue<WorkItem> m_Queue = new Queue<WorkItem>();

      /// <summary>
      /// Queue size above which a scope is requested from the time critical scope service.
      /// </summary>
      private readonly int m_CriticalQueueSize;

      /// <summary>
      /// Signalled while the queue holds items or shutdown is requested.
      /// </summary>
      private readonly ManualResetEvent m_NonEmptyQueue = new ManualResetEvent(false);

      /// <summary>
      /// Signalled while processing is allowed by the time critical scope service.
      /// </summary>
      private readonly ManualResetEvent m_ProcessingSignal = new ManualResetEvent(true);

      private readonly object m_QueueLock = new object();
      private readonly ThreadPriorityObserverActionPair m_ProcessingSwitch = new ThreadPriorityObserverActionPair();

      private bool m_Disposed;

      #endregion // Private Fields

      #region Time Critical Scope Service request

      private void CloseScope()
      {
         m_ProcessingSignal.Reset();
      }

      private void EnterScope()
      {
         m_ProcessingSignal.Set();
      }

      #endregion

       #region Private Classes and Structs

       private class WorkItem
       {
           public Action ActionToDo { get; set; }
           public Action<object> ActionWithParameter { get; set; }

           public object ActionParameter { get; set; }
           public Action ActionWhenDone { get; set; }
           public ManualResetEvent DoneEvent { get; set; }
       }

      #endregion // Private Classes and Structs
   }

   /// <summary>
   /// The empty scope service is used to provide a default scoe service to instances (like the action consumer)
   /// which would otherwise crash. Use this if you do not want scopes to be provided. This is important for instance
   /// when you create unit tests for background threads, because it would otherwise deadlock.
   /// </summary>
   public class EmptyScopeService : IScopeService
   {
      /// <summary>
      /// This implementation does not register the scope observer, because there is no scope which could be formed.
      /// </summary>
      /// <param name="scopeObserver"></param>
      /// <returns></returns>
      public bool RegisterObserver(IScopeObserver scopeObserver)
      {
         return false;
      }

      /// <summary>
      /// This implementation can not form scopes because it is not a scope;
      /// Will not invoke the scope callbacks expect granted on any regard. Expect IDisposable.Dipose() call.
      /// </summary>
      /// <remarks>Additionally, the scope service does of course not form scopes, and returns a non-null disposable all the time.</remarks>
      public IDisposable RequestScope(string id, string scopeId, Action onScopeGranted = null, Action onScopeReleased = null, int timeout = 10000)
      {
         return new NoopScope();
      }

      class NoopScope : IDisposable
      {
         public void Dispose()
         {
 	         // Do nothing
         }
      }
   }
}
