using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// High-level write queue implementation implemented over of IWriteQueueDataSource
    /// </summary>
    public class DataSourceWriteQueue : IDataSourceWriteQueue, IDisposable
    {
        readonly IWriteQueueDataSource _dataSource;
        readonly List<WriteQueueItem> _queue;
        readonly object _queueLock;
        readonly AutoResetEvent _writeEvent;
        bool _isFullErrorPublished;
        volatile bool _disposed;
        static readonly ILog Log = LogManager.GetLogger(typeof(DataSourceWriteQueue));

        public DataSourceWriteQueue(IWriteQueueDataSource dataSource)
        {
            _dataSource = dataSource;
            _queue = new List<WriteQueueItem>();
            _queueLock = new object();
            _writeEvent = new AutoResetEvent(false);
            new Thread(WriteQueue) { Name = _dataSource.Name + "_WriteQueue", IsBackground = true }.Start();
        }

        #region Queue processing

        void WriteQueue()
        {
            while(_writeEvent.WaitOne(-1, false))
            {
                if(_disposed)
                    break; // break from loop

                var batch = TakeNextBatch();
                while(batch.Any())
                {
                    ProcessBatch(batch.ToList());
                    batch = TakeNextBatch();
                }
            }
        }

        WriteQueueItem[] TakeNextBatch()
        {
            lock(_queueLock)
                return WriteQueueBatcher.TakeNextBatch(_queue);
        }

        /// <summary>
        /// 'List' is actually a "group" of items pulled from the queue and grouped according to the WriteQueueBatcher rules
        /// </summary>
        /// <param name="items"></param>
        void ProcessBatch(List<WriteQueueItem> items)
        {
            var values = new List<object>();
            var ids = new List<int>();
            var previousCookie = -1;
            WriteQueueOperationType writeMode = default(WriteQueueOperationType);
            foreach(var item in items)
            {
                if(_disposed)
                    return;

                var id = item.Cookie;
                var operation = item.Operation;
                if(!_dataSource.IsValid(id))
                    continue;

                //Batch or not, the following operations have to be sent in individual write calls
                if(values.Any() && (WriteRequiresIndividualWrite(writeMode) || operation != writeMode || id != previousCookie))
                {
                    WriteValuesWithHandler(ids, values, writeMode);
                    ids.Clear();
                    values.Clear();
                }

                var value = GetValue(item);
                if(value!=null)
                {
                    WriteSetpointValue(id, value);
                    previousCookie = id;
                    ids.Add(id);
                    values.Add(value);
                    writeMode = operation;
                }
            }

            if(values.Any())
                WriteValuesWithHandler(ids, values, writeMode);
        }

        private bool WriteRequiresIndividualWrite(WriteQueueOperationType writeType)
        {
            return writeType == WriteQueueOperationType.ToggleBit || writeType == WriteQueueOperationType.Increment;
        }

        /// <summary>
        /// Get the value to write. If we're doing a ToggleBit - read the existing value
        /// and transform the value as appropriate. If the read fails, reset the value
        /// to local existing value (if it was set based on back-pressure feedback) and
        /// return null, which means we're not going to perform a write.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        object GetValue(WriteQueueItem item)
        {
            if(_disposed)
                return null;

            var id = item.Cookie;

            object result;

            switch(item.Operation)
            {
                case WriteQueueOperationType.Set:
                    result = item.Value;
                    break;
                case WriteQueueOperationType.Write:
                    result = item.Value;
                    break;
                case WriteQueueOperationType.ToggleBit:
                    {
                        double readValue;
                        if(!_dataSource.ReadValue(id, out readValue))
                        {
                            ResetAndPublishLocalValueFromSource(id);
                            return null;
                        }
                        result = (readValue == 0) ? 1 : 0;
                        break;
                    }
                case WriteQueueOperationType.Increment:
                    {
                        double readValue;
                        if(!_dataSource.ReadValue(id, out readValue))
                        {
                            ResetAndPublishLocalValueFromSource(id);
                            return null;
                        }
                        var incrementValue = new VariantValue(item.Value);
                        result = readValue + incrementValue.Double;
                        break;
                    }
                default:
                    return null;
            }

            return result;
        }

        /// <summary>
        /// Write the specified ids and values into OPC.
        /// </summary>
        /// <param name="cookies">Array of integer data item cookies (unique IDs)</param>
        /// <param name="values">Array of values, one for each cookie.</param>
        /// <param name="writeMode">OPC/WriteQueue write mode</param>
        void WriteValuesWithHandler(List<int> cookies, List<object> values, WriteQueueOperationType writeMode)
        {
            if(_disposed)
                return;

            bool result;
            try
            {
                if(writeMode == WriteQueueOperationType.Set)
                    result = _dataSource.SetValues(cookies.ToArray(), values.ToArray());
                else
                    result = _dataSource.WriteValues(cookies.ToArray(), values.ToArray());
            }
            catch(Exception)
            {
                result = false;
            }

            if (!result)
            {
                ResetAndPublishLocalValueFromSource(cookies[0]);
            }
        }

        void ResetAndPublishLocalValueFromSource(int cookie)
        {
            if (_disposed)
                return;

            _dataSource.SetValueFromSource(cookie); // reset current value. This will trigger back-pressure logic
                                                    // to the UI.
            PublishErrorRecord(cookie);
        }

        void PublishErrorRecord(int id)
        {
            var itemName = _dataSource.GetDataItemName(id);
            if (!string.IsNullOrEmpty(itemName))
            {
                Log.ErrorFormat("CUL_OPCSERVER_WriteFailure", _dataSource.Name, itemName);
            }
            else
            {
                Log.ErrorFormat("CUL_OPCSERVER_WriteFailureNoDataItem");
            }
        }

        private void WriteSetpointValue(int cookie, object value)
        {
            _dataSource.SetSetpointValue(cookie, value);
        }
        #endregion

        #region IDataSourceWriteQueue Members

        void IDataSourceWriteQueue.Add(WriteQueueOperationType operation, int id, object value, WriteQueuePriority priority)
        {
            lock (_queueLock)
            {
                if (_queue.Count >= 1000)
                {
                    if (!_isFullErrorPublished)
                        Log.Error("CUL_OPCSERVERWRITE_QUEUE_EXCEEDED");

                    // stop queuing values while the queue is full.
                    _isFullErrorPublished = true;
                    return;
                }

                _isFullErrorPublished = false; // reset

                _queue.Add(new WriteQueueItem(operation, id, value, priority));
                _writeEvent.Set();
            }
        }

        #endregion

        #region IDisposable members

        void IDisposable.Dispose()
        {
            _disposed = true;
            _writeEvent.Set();
        }
        #endregion
    }
}
