using Storage;
using Storage.Threading;
using Core.Utilities.Assertion;

/// <summary>
/// This is a class that will guarantee that a block of code cannot
/// be entered when the actions defined in the block have not completed
/// yet.
/// </summary>
internal class OnceRunner
{
    readonly ReentrancyGuard<object> container;

    /// <summary>
    /// The constructor which takes a delegate that represents the
    /// block of code we need to ensure all things are done and complete before
    /// the action is executed again
    /// </summary>
    /// <param name="finalCheckpointAction">
    /// The action to execute when all checks have been completed
    /// </param>
    public OnceRunner(System.Action finalCheckpointAction)
    {
        container = new ReentrancyGuard<object>(_ => 
            finalCheckpointAction.Invoke());
    }

    /// <summary>
    /// Runs the delegate which checks to see if the action executed without
    /// the action running
    /// </summary>
    /// <returns>A value indicating the result of the delegate</returns>
    public bool TryRun()
    {
        return container.TryInvoke(null);
    }
}

/// <summary>
/// This is a class that will guarantee that a block of code cannot
/// be entered when the actions defined in the block have not completed
/// yet.
/// </summary>
/// <typeparam name="T">The type of the arguement</typeparam>
internal class ReentrancyGuard<T>
{
    /// <summary>
    /// The action to execute every time
    /// </summary>
    readonly System.Action<T> finalCheckpointAction;

    /// <summary>
    /// The object to lock on
    /// </summary>
	readonly object thiz = new object();

    /// <summary>
    /// A simple boolean value indicating that the action has been
    /// executed and is currently still in progress
    /// </summary>
    bool isInProgress;

    /// <summary>
    /// The constructor which takes a delegate that represents the
    /// block of code we need to ensure all things are done and complete before
    /// the action is executed again
    /// </summary>
    /// <param name="_finalCheckpointAction">
    /// The action to execute when all checks have been completed
    /// </param>
    public ReentrancyGuard(System.Action<T> _finalCheckpointAction)
    {
		Assert.IsNotNull(_finalCheckpointAction, GUID.Resources.IThinkYourDoingItWrong);
        finalCheckpointAction = _finalCheckpointAction;
    }

    /// <summary>
    /// Runs the delegate which checks to see if the action executed without
    /// the action running
    /// </summary>
    /// <returns>A value indicating the result of the delegate</returns>
	public bool TryInvoke(T arguement)
    {
        lock (thiz)
		{
			if (isInProgress)
				return false;
			isInProgress = true;
		}

		// We are guaranteed that if we are here, that we are the next thread
		// to be invoked that is not in-process yet
		try
        {
            finalCheckpointAction.Invoke(arguement);
        }
        finally
        {
            // We are no longer in-process
            isInProgress = false;
        }

        // The action has been executed
        return true;
    }
}
