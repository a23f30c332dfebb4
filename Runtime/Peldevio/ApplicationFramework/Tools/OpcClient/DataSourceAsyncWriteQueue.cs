/*
 * Queues write requests for an async data source and carries them out on a dedicated background
 * thread. Add appends items under a lock, up to 1000, and signals an AutoResetEvent. The worker
 * wakes, takes batches through WriteQueueBatcher under the same lock, and writes each batch.
 * Within a batch, consecutive valid items with the same operation and cookie are sent together,
 * while read-first operations are sent one at a time. A failed read or write resets the set-point
 * from the source and logs an error, and Dispose sets the stop flag and signals the event so the
 * loop ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
  public class DataSourceAsyncWriteQueue : IDataSourceWriteQueue, IDisposable
  {
    private static readonly ILog log = LogManager.GetLogger( typeof( DataSourceAsyncWriteQueue ) );

    private readonly IWriteQueueDataSourceAsync dataSource;
    private readonly List<WriteQueueItem> itemsToWrite;
    private readonly object lockObject;
    private readonly AutoResetEvent writeDataEvent;
    /// <summary>
    /// Set once the queue is full so the overflow error is logged only once until an item is
    /// accepted again.
    /// </summary>
    private bool queueCountAtMaximum;
    /// <summary>
    /// Volatile because the worker reads it without the lock while Dispose writes it from another
    /// thread.
    /// </summary>
    private volatile bool stop;

    public DataSourceAsyncWriteQueue( IWriteQueueDataSourceAsync dataSource )
    {
      this.dataSource = dataSource;
      // The thread is created here but started only after the remaining fields are assigned, so
      // the worker never sees them unset.
      Thread thread =
        new Thread( WriteThreadMethod ) { Name = dataSource.Name + "_WriteQueue", IsBackground = true };
      this.itemsToWrite = new List<WriteQueueItem>();
      this.writeDataEvent = new AutoResetEvent( false );
      this.lockObject = new object();
      thread.Start();
    }

    /// <summary>
    /// Only starts ProcessQueue; after its first incomplete await, the loop continues on task
    /// continuations rather than on this thread.
    /// </summary>
    private async void WriteThreadMethod()
    {
      await this.ProcessQueue();
    }

    private async Task ProcessQueue()
    {
      // AutoResetEvent merges several Set calls into one wake-up, so the inner loop keeps draining
      // until a batch comes back empty.
      while ( this.writeDataEvent.WaitOne() && !this.stop )
      {
        WriteQueueItem[] queueItemArray;
        do
        {
          queueItemArray = this.GetNextBatch();
          if ( queueItemArray.Length != 0 )
            await this.WriteItems( queueItemArray.ToList() );
        }
        while (queueItemArray.Length != 0 );
      }
    }

    private WriteQueueItem[] GetNextBatch()
    {
      lock ( lockObject )
        return WriteQueueBatcher.TakeNextBatch( this.itemsToWrite );
    }

    private async Task WriteItems( List<WriteQueueItem> writeItems )
    {
      List<int> indices = new List<int>();
      List<object> values = new List<object>();
      // These initial values are never used for sending, because a flush happens only when values
      // already holds something.
      int lastCookie = -1;
      WriteQueueOperationType operationType = WriteQueueOperationType.Undefined;
      foreach ( WriteQueueItem writeItem in writeItems )
      {
        if ( this.stop )
          return;
        int cookie = writeItem.Cookie;
        WriteQueueOperationType itemOperation = writeItem.Operation;
        // Items whose cookie the source rejects are dropped silently.
        if ( !dataSource.IsValid( cookie ) )
          continue;
        // Flushes the pending group first, for example WriteFromRecipe on cookie 5, 5, then 7
        // gives one send of [5,5] and one of [7]; a read-first operation always ends its group.
        if ( values.Count > 0 &&
             ( this.NeedsReadFirst( operationType ) || itemOperation != operationType || cookie != lastCookie ) )
        {
          await this.SendValues( indices, values, operationType );
          indices.Clear();
          values.Clear();
        }
        // A null result from a failed read or a stop drops the item.
        object writeValue = await this.HandleSingleItemAsync( writeItem );
        if ( writeValue != null )
        {
          // The local set-point changes before the send; if the send fails, UpdateDataItemValue
          // restores it from the source.
          dataSource.SetSetpointValue( cookie, writeValue );
          values.Add( writeValue );
          indices.Add( cookie );
          operationType = itemOperation;
          lastCookie = cookie;
        }
      }
      if ( values.Count > 0 )
        await this.SendValues( indices, values, operationType );
    }

    /// <summary>
    /// True only for ReadForAdd and ReadForSubtract.
    /// </summary>
    private bool NeedsReadFirst( WriteQueueOperationType enOp )
    {
      if ( enOp != WriteQueueOperationType.ReadForAdd )
        return enOp == WriteQueueOperationType.ReadForSubtract;
      return true;
    }

    private async Task<object> HandleSingleItemAsync( WriteQueueItem item )
    {
      object result = null;
      if ( !this.stop )
      {
        int cookie = item.Cookie;
        switch ( item.Operation )
        {
          case WriteQueueOperationType.ReadBeforeWrite:
          case WriteQueueOperationType.WriteFromRecipe:
            result = item.Value;
            break;
          case WriteQueueOperationType.ReadForAdd:
            (bool, double) tuple = await this.dataSource.ReadValueAsync( cookie );
            if ( !tuple.Item1 )
            {
              this.UpdateDataItemValue( cookie );
              result = null;
              break;
            }
            // The reading acts as a toggle: 0.0 yields 1 and any other reading yields 0.
            result = tuple.Item2 == 0.0 ? 1 : 0;
            break;
          case WriteQueueOperationType.ReadForSubtract:
            (bool, double) valueTuple = await this.dataSource.ReadValueAsync( cookie );
            if ( !valueTuple.Item1 )
            {
              this.UpdateDataItemValue( cookie );
              result = null;
              break;
            }
            VariantValue variantValue = new VariantValue( item.Value );
            // The item value is added to the current reading, so a reading of 10.0 and an item
            // value of 2 give 12.0.
            result = valueTuple.Item2 + variantValue.Double;
            break;
        }
      }
      return result;
    }

    private async Task SendValues(
      List<int> ids,
      List<object> values,
      WriteQueueOperationType operationType )
    {
      if ( this.stop )
        return;
      bool retVal;
      try
      {
        // Only ReadBeforeWrite uses SetValuesAsync; every other operation goes through
        // WriteValuesAsync.
        if ( operationType == WriteQueueOperationType.ReadBeforeWrite )
          retVal = ( await dataSource.SetValuesAsync( ids.ToArray(), values.ToArray() ) );
        else
          retVal = ( await dataSource.WriteValuesAsync( ids.ToArray(), values.ToArray() ) );
      }
      catch ( Exception )
      {
        // An exception counts the same as a write that returned false.
        retVal = false;
      }
      if ( !retVal )
        this.UpdateDataItemValue( ids[0] );
    }

    private void UpdateDataItemValue( int cookie )
    {
      if ( this.stop )
        return;
      this.dataSource.SetValueFromSource( cookie );
      this.ReportFailedToWrite( cookie );
    }

    private void ReportFailedToWrite( int cookie )
    {
      string dataItemName = this.dataSource.GetDataItemName( cookie );
      // Falls back to a generic message when the item name is null or empty.
      if ( !string.IsNullOrEmpty( dataItemName ) )
        DataSourceAsyncWriteQueue.log.ErrorFormat( "Failed to write to the data source \"{0}\" item \"{1}\". ( The set-point associated with the driver-specific data item will be reset. )", this.dataSource.Name, dataItemName );
      else
        DataSourceAsyncWriteQueue.log.ErrorFormat( "Failed to write to one of the data source items. ( The set-point associated with the driver-specific data item will be reset. )", Array.Empty<object>() );
    }

    void IDataSourceWriteQueue.Add(
      WriteQueueOperationType enWriteQueueOperation,
      int nCookie,
      object varValue,
      WriteQueuePriority enWriteQueuePriority )
    {
      lock ( lockObject )
      {
        // Items beyond 1000 are discarded, not blocked or retried.
        if ( this.itemsToWrite.Count < 1000 )
        {
          this.queueCountAtMaximum = false;
          this.itemsToWrite.Add( new WriteQueueItem(
            enWriteQueueOperation,
            nCookie,
            varValue,
            enWriteQueuePriority ) );
          this.writeDataEvent.Set();
        }
        else
        {
          if ( !this.queueCountAtMaximum )
            DataSourceAsyncWriteQueue.log.Error( "Too many items in the Queue (max = 1000)" );
          this.queueCountAtMaximum = true;
        }
      }
    }

    void IDisposable.Dispose()
    {
      // Setting stop before signalling lets the woken loop exit, and it also cuts short any write
      // that is in progress.
      this.stop = true;
      this.writeDataEvent.Set();
    }
  }
}
