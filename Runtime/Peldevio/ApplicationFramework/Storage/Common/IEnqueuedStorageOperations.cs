#region Using Directives
using System;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Storage.Query;
#endregion

namespace Peldevio.ApplicationFramework.Storage.Common
{
	/// <summary>
	/// Represents an API for Enqueued storage operations.
	/// </summary>
	[SuppressMessage( "Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Enqueued" )]
	public interface IEnqueuedStorageOperations
	{
		/// <summary>
		/// Executes the specified query asynchronously.
		/// </summary>
		/// <param name="actionToDo">The query.</param>
		/// <param name="actionWhenDone">An action indicating something to do when the storage action is done.</param>
		void EnqueueAsync(Action<IStorageQuery> actionToDo, Action actionWhenDone = null);

		/// <summary>Executes the specified query synchronously. The method will not return until the transaction has completed.</summary>
		/// <param name="actionToDo">The query.</param>
		void EnqueueSync(Action<IStorageQuery> actionToDo);

		/// <summary>
		/// Gets the number of queries currently on the queue.
		/// </summary>
		int Count { get; }
	}
}
