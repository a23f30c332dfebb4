/*
 * Extension helpers for tasks, file lists and UDP receives. WithCancellationAsync races a task
 * against a completion source set by the token's callback, runs cancelAction on cancellation and
 * then throws or returns default. The list helpers flatten confirmation items into file names and
 * compare string lists regardless of order.
 */
namespace Transfer.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Transfer.Project;
    public static class Extensions
    {
        // Is NOT completed
        public static bool IsStillRunning(this Task task)
        {
            // Null and the three final states give false, so Created, WaitingToRun and Running
            // count as still running.
            return task != null
                && task.Status != TaskStatus.Canceled
                && task.Status != TaskStatus.RanToCompletion
                && task.Status != TaskStatus.Faulted;
        }

        public static List<string> ToListOfFiles(this List<ItemToConfirm> items)
        {
            var list = new List<string>();
            // Each item adds every name from GetFullListOfFiles, in item order; an empty list
            // yields an empty result.
            items.ForEach(a => { list.AddRange(a.GetFullListOfFiles()); });
            return list;
        }
        public static void AddFile(this List<ItemToConfirm> items, string fileName)
        {
            items.Add(new ItemToConfirm(fileName));
        }
        public static bool ListItemsEquals(this List<string> list1, List<string> list2)
        {
            var len1 = list1.Count;
            var len2 = list2.Count;

            // Different lengths fail before any sorting, and two empty lists return true directly.
            if (len1 != len2)
            {
                return false;
            }
            if (!list1.Any())
            {
                return true;
            }
            // Sorting both sides ignores order but still counts duplicates: {a,a,b} and {a,b,b}
            // differ.
            return list1.OrderBy(e => e).SequenceEqual(list2.OrderBy(e => e));
        }
        public static readonly object SyncObj = new object();

        public static Task<UdpReceiveResult> ReceiveAsync(
                    this UdpClient udpClient,
                    CancellationToken cancellationToken, Action cancelAction, bool throwOperationCancelled)
        {
            // The wrapper only stops waiting; the receive stays pending unless cancelAction ends
            // it.
            var receiveAsyncCall = udpClient.ReceiveAsync();
            return receiveAsyncCall.WithCancellationAsync(cancellationToken, cancelAction, throwOperationCancelled);
        }
        public static async Task<T> WithCancellationAsync<T>(
            this Task<T> task, CancellationToken cancellationToken, Action cancelAction, bool throwOperationCancelled = false)
        {
            var cancellationTaskCompleteSource = new TaskCompletionSource<bool>();
            // Disposing the registration on exit removes the callback once the method leaves.
            using (cancellationToken.Register(ret =>
            {
                var tcsCancel = (TaskCompletionSource<bool>)ret;
                tcsCancel.TrySetResult(true);
            }, cancellationTaskCompleteSource))
            {
                try
                {
                    // Whichever task finishes first picks the branch; awaiting the original task
                    // afterwards rethrows its fault or cancellation.
                    var completedTask = await Task.WhenAny(task, cancellationTaskCompleteSource.Task).ConfigureAwait(false);
                    if (completedTask == cancellationTaskCompleteSource.Task)
                    {
                        // This is the operation canceled branch
                        cancelAction();
                        if (throwOperationCancelled)
                        {
                            throw new OperationCanceledException("Operation canceled on request", cancellationToken);
                        }
                        return default(T);
                    }
                    else
                    {
                        // This is last line after the operation finish
                        return await task.ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Handles any OperationCanceledException raised inside the try; the flag
                    // chooses between rethrowing and returning default.
                    cancelAction();
                    if (throwOperationCancelled)
                    {
                        throw;
                    }
                    return default(T);
                }
            }
        }
    }
}
