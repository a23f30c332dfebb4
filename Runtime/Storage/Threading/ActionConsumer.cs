using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;

using Core.Utilities.Assertion;

namespace Storage.Threading
{
	/// <summary>
	/// Represents a producer and consumer type behaviour. Producers add actions
	/// to it's internal list of actions to execute at the discression of
	/// the consumer which runs in a sperate thread at a defined priority
	/// </summary>
	public sealed class ActionConsumer : IActionConsumer, IDisposable
	{
		/// <summary>
		/// ProducerConsumerException
		/// </summary>
		private const string producerConsumerException = "The implementation of the producer/consumer must be erroneous.";
     
        /// <summary>
        /// A unit of work queued for the consumer.
        /// </summary>
        private class WorkItem
        {
            /// <summary>
            /// Represents an action that takes no arguments
            /// </summary>
            public Action Callback { get; set; }
            /// <summary>
            /// Represents an action that takes an arguement
            /// </summary>
            public Action<object> ParameterCallback { get; set; }
            /// <summary>
            /// Represents the actual arguement the action takes.
            /// </summary>
            public object CallbackArgument { get; set; }
            /// <summary>
            /// Represents the action to execute once the action is finished..
            /// </summary>
            public Action CompletionCallback { get; set; }
            /// <summary>
            /// The flag that indicates we are done with an action.
            /// </summary>
            public ManualResetEvent CompletionEvent { get; set; }
        }

		/// <summary>
		/// The actions to execute by the consumer
		/// </summary>
		private readonly Queue<WorkItem> _actionsToExecute;

		/// <summary>
		/// The name of the consumer
		/// </summary>
		private readonly string consumerName;

		/// <summary>
		/// The thread that represents the consumer
		/// </summary>
		private readonly LazyValue<Thread> _consumerThread;

		/// <summary>
		/// The size of the queue above which the consumer requests a scope
		/// from the gatekeeper before executing the queued actions
		/// </summary>
		private readonly int _criticalQueueSize;

		/// <summary>
		/// The value indicating if the consumer has been asked to stop
		/// </summary>
		private volatile bool _disposeCalled;

		/// <summary>
		/// The scope service that acts as a gatekeeper
		/// </summary>
		private readonly ILazy<IScopeService> _scopeService;

		/// <summary>
		/// The manual reset event that allows the consumer to wait for an item to be
		/// en-queued
		/// </summary>
		private readonly ManualResetEvent _manualResetEvent;

		/// <summary>
		/// The manual reset event that allows the consumer to wait for an item to be
		/// en-queued and for the gatekeeper to open up the pipeline
		/// </summary>
		private readonly ManualResetEvent _manualResetEventScope;

		/// <summary>
		/// An object to lock on because locking on the action queue itself
		/// seems to have issues
		/// </summary>
		private readonly object _objectToLockOn;

		/// <summary>
		/// Indicates if the consumer thread has been started
		/// </summary>
		private volatile bool _consumerThreadStarted = false;

		/// <summary>
		/// Indicates if the consumer will give up control to another thread after
		/// executing a job. This is useful if the priority of the thread is 
		/// anything other than normal
		/// </summary>
		private readonly bool _yieldBetweenJobs;

		/// <summary>
		/// The booster that acts when the consumer enters and exits a scope
		/// </summary>
		private readonly PriorityBooster _priorityBooster;

		/// <summary>
		/// Indicates if the Dispose method has been called. Some of the methods in this
		/// class behave differently depending on whether Dispose has been called
		/// </summary>
		private bool _hasDisposeBeenCalled = false;

        private static readonly ILog log = LogManager.GetLogger(typeof(ActionConsumer));

        /// <summary>
        /// Constructor: sets up the callbacks the gatekeeper will call.
        /// Anything that happens in this methods must not throw
        /// </summary>
        public ActionConsumer(string name, int criticalQueueSize = 10, 
			System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.Normal, 
			bool yieldBetweenJobs = false)
			: this (name, ServiceContainerCF.GetServiceLazy<IScopeService>(), 
				criticalQueueSize, priority, yieldBetweenJobs)
		{
		}

		/// <summary>
		/// Constructor with DI on the ScopeService
		/// </summary>
		/// <param name="name">The name of the thread that will represent this consumer</param>
		/// <param name="scopeService">The service container implementation for this lazy type</param>
		private ActionConsumer(string name, ILazy<IScopeService> scopeService, int criticalQueueSize = 10, 
			ThreadPriority priority = ThreadPriority.Normal, bool yieldBetweenJobs = false)
        {
            _objectToLockOn = new object();
            _actionsToExecute = new Queue<WorkItem>();
            _manualResetEvent = new ManualResetEvent(false);
            _manualResetEventScope = new ManualResetEvent(true);
            _priorityBooster = new PriorityBooster();
            
            this.consumerName = name;
			this._criticalQueueSize = criticalQueueSize;
			this._scopeService = scopeService;
			this._yieldBetweenJobs = yieldBetweenJobs;

			// Make the thread, in our ConsumerThreadName property, we check to see
			// if the calling thread's name is the same as the one we create here
			// this class, with respect to threading, is partially designed around the
			// pattern of separating the action into a different thread, having it
			// do the work and release, so we make a method to accomplish that
			this._consumerThread = new LazyValue<Thread>(
				() => { return Build(name, priority); });

			// We don't throw an exception if the name is null or empty, it is
			// good form, to be sure, to name your threads
			Assert.IsNotNullOrEmpty(name, GUID.Resources.Message_ProgrammingMistake + " No name given. Please name the thread passed in");
			Assert.IsNotNull(scopeService, GUID.Resources.Message_ProgrammingMistake);
		}

		/// <summary>
		/// The consumer thread name this consumer will run on
		/// </summary>
		public string Name { get { return _consumerThread.Value.Name; } }

		/// <summary>
		/// The number of actions currently being managed by this consumer
		/// </summary>
		public int Count { get { return _actionsToExecute.Count; } }

        /// <summary>
        /// Starts the consumer thread if it has not been started and adds
        /// an action to the queue of actions to execute
        /// </summary>
        /// <param name="actionToDo">
        /// The action to execute on the consumer thread in a way that
        /// releases the producer thread
        /// </param>
        /// <param name="actionWhenDone">
        /// The action to execute when the action to do is finished executing
        /// </param>
        /// <param name="enqueueOnlyWhenThreadNameDiffers">
        /// The value that indicates if an action should be queued if the
        /// calling thread has a different name. This protects actions that
        /// call same methods that queue actions into an infinite cycle
        /// </param>
        /// <returns>
        /// A value indicating if the action was successfully queued
        /// </returns>
        public bool Enqueue(Action actionToDo, Action actionWhenDone = null, bool enqueueOnlyWhenThreadNameDiffers = false)
        {
            if (_hasDisposeBeenCalled)
                return false;

            if (_disposeCalled)
                return false;

            lock (_objectToLockOn)
            {
                EnsureThreadHasBeenStarted();

                // Make sure that the calling thread was not the consumer
                // this action needs to be performed when an action that queues
                // an action is executed on this consumers other thread
                if (enqueueOnlyWhenThreadNameDiffers)
                    if (Thread.CurrentThread.Name == Name)
                        return false;

                // Add the action to the queue
                _actionsToExecute.Enqueue(new WorkItem{ Callback = actionToDo, CompletionCallback = actionWhenDone});

                // Signal to the consumer that there is stuff to do
                _manualResetEvent.Set();

                return true;
            }
		}

        /// <summary>
        /// Starts the consumer thread if it has not been started and adds
        /// an action to the queue of actions to execute
        /// </summary>
        /// <param name="actionToDo">
        /// The action to execute on the consumer thread in a way that
        /// releases the producer thread
        /// </param>
        /// <param name="actionParameter">
        /// The argument passed to the action when it is executed
        /// </param>
        /// <param name="enqueueOnlyWhenThreadNameDiffers">
        /// The value that indicates if an action should be queued if the
        /// calling thread has a different name. This protects actions that
        /// call same methods that queue actions into an infinite cycle
        /// </param>
        /// <returns>
        /// A value indicating if the action was successfully queued
        /// </returns>
        public bool Enqueue(Action<object> actionToDo, object actionParameter,
            bool enqueueOnlyWhenThreadNameDiffers = false)
        {
            if (_hasDisposeBeenCalled)
                return false;

            if (_disposeCalled)
                return false;

            lock (_objectToLockOn)
            {
                EnsureThreadHasBeenStarted();

                // Make sure that the calling thread was not the consumer
                // this action needs to be performed when an action that queues
                // an action is executed on this consumers other thread
                if (enqueueOnlyWhenThreadNameDiffers)
                    if (Thread.CurrentThread.Name == Name)
                        return false;

                // Add the action to the queue
                _actionsToExecute.Enqueue(new WorkItem { ParameterCallback = actionToDo, CallbackArgument = actionParameter});

                // Signal to the consumer that there is stuff to do
                _manualResetEvent.Set();

                return true;
            }
		}

        /// <summary>
        /// safely executes a delegate on the asynchronous thread
        /// </summary>
        /// <param name="actionToDo">
        /// The action to execute on the consumer thread in a way that
        /// releases the producer thread
        /// </param>
        public void EnqueueSync(Action actionToDo)
        {
            if (_hasDisposeBeenCalled)
                return;

            if (_disposeCalled)
                return;

            using (var resetEvent = new ManualResetEvent(false))
            {
                lock (_objectToLockOn)
                {
                    EnsureThreadHasBeenStarted();

                    // Add the action to the queue
                    _actionsToExecute.Enqueue(new WorkItem { Callback = actionToDo, CompletionEvent = resetEvent });

                    // Signal to the consumer that there is stuff to do
                    _manualResetEvent.Set();
                }

                // This actually locks up this thread until the thing is done executing
                resetEvent.WaitOne();
            }
        }

		/// <summary>
		/// Disposes the consumer thread and releases any ta it held
		/// </summary>
		public void Dispose()
		{
			// When the consumer thread is running, ask it to stop; it
			// calls this method again once it has left its loop
			if (!_disposeCalled && _consumerThreadStarted)
			{
				Stop();
				return;
			}

			_manualResetEvent.Close();
			_manualResetEventScope.Close();

			_hasDisposeBeenCalled = true;
		}

		/// <summary>
		/// Safely executes an action and invokes any callback associated
		/// with this action
		/// </summary>
		/// <param name="actionToDo">The action to do</param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void ExecuteAction(WorkItem actionToDo)
        {
            try
            {
                if (actionToDo.Callback != null)
                    actionToDo.Callback.Invoke();
                if (actionToDo.ParameterCallback != null) 
                    actionToDo.ParameterCallback.Invoke(actionToDo.CallbackArgument);

                if (actionToDo.CompletionCallback != null)
                    actionToDo.CompletionCallback.Invoke();
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
            }
            finally
            {
                if (actionToDo.CompletionEvent != null)   
                    actionToDo.CompletionEvent.Set();
            }
		}

		private Thread Build(string name, System.Threading.ThreadPriority priority)
        {
            // Register the delegates with the service, basically block the
			// gatekeeper from opening up the pipeline until those delegates
			// are satisfied
			_scopeService.Value.RegisterObserver(
				new ScopeObserver(
					consumerName, ThreadConstants.ThreadPriorityScope,
					OnActionConsumptionStarts, OnActionConsumptionEnds));

			// Make the actual thread and set the priority
			Thread thread = new Thread(this.ConsumerWorker);
			thread.Name = name;
			thread.Priority = priority;
			thread.IsBackground = true;

			// Return the thread, it is started when the first action is queued
			return thread;
		}

        private void ConsumerWorker()
		{
			while (_disposeCalled == false)
			{
				// Block the thread until something is to be done
				// This will prevent the while loop of going around and
				// around
				var isSignaled = _manualResetEvent.WaitOne();
				if (!isSignaled)
					continue;

				// Only go through the gatekeeper when the queue has grown
				// beyond its critical size
				if (_actionsToExecute.Count > _criticalQueueSize)
				{
					// Block the thread when a request is made
					// to begin the scope
					using (_scopeService.Value.RequestScope(consumerName, ThreadConstants.ThreadPriorityScope,
						timeout: 10000, // 10 seconds
						onScopeGranted: OnScopeEntryComplete,
						onScopeReleased: OnScopeExitComplete))
					{
						// Thread is running, do work
						DoWork();
					}

					// Trim the queue if we are done doing work
					lock (_objectToLockOn)
						if (!_actionsToExecute.Any())
							_actionsToExecute.TrimExcess();
				}
				else
				{
					// Thread is running, do work
					DoWork();
				}
			}

			// We have disposed of the consumer, make sure
            log.Debug("Thread has been disposed"); 
            Dispose();
		}

		private void DoWork()
		{
			// Keep executing until the queue is empty or we are disposing
			while (_actionsToExecute.Count > 0 && _disposeCalled == false)
			{
				// Block the thread, if another thread wants to
				// put something at the top of the queue while this one is requesting
				// it...tough luck, 
				_manualResetEventScope.WaitOne();

				// This is currently executing
				WorkItem actionToDo;

				lock (_objectToLockOn)
				{
                    Assert.IsTrue(_actionsToExecute.Count != 0, "The queue ran out of nodes to metaphysically examine");

                    actionToDo = _actionsToExecute.Dequeue();
					
					// The queue is empty, reset the handle so that the consumer
					// waits for the next item to be queued
					if (!_actionsToExecute.Any() && _disposeCalled == false)
						_manualResetEvent.Reset();
                }

				ExecuteAction(actionToDo);

                // If the flag to yield between jobs is set, give up control to another thread
                if (_yieldBetweenJobs)
					Thread.Sleep(1);
			}
		}

		/// <summary>
		/// Ensures that the thread has been started by prompting the
		/// creation of the thread
		/// </summary>
		private void EnsureThreadHasBeenStarted()
		{
			// If the thread has not been started yet, then do
			// that and set us to in the started state
			if (!_consumerThreadStarted)
			{
				_consumerThread.Value.Start();
				_consumerThreadStarted = true;
			}
		}

		private void Stop()
		{
			_disposeCalled = true;
			_manualResetEvent.Set();
		}

		private void OnActionConsumptionStarts()
		{
			// Close the next entrance
			_manualResetEventScope.Reset();
		}

		private void OnActionConsumptionEnds()
		{
			// Release the gate keeper for the next producer or consumed action
			_manualResetEventScope.Set();
		}

		private void OnScopeEntryComplete()
		{
			// The scope has been entered, let the booster act
			_priorityBooster.BoostAction.Invoke();
		}

		private void OnScopeExitComplete()
		{
			// The scope has been exited, let the booster restore
			_priorityBooster.RestoreAction.Invoke();
		}
	}
}
