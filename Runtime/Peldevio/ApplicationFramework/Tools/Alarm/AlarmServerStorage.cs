/*
 * Buffers alarm database writes and deletes and hands them, in batches, to an enqueued storage
 * service on a background thread. Callers of the IAlarmServerStorage members add PendingOperation
 * entries to a locked queue. The thread wakes every one or ten seconds, takes a snapshot of that
 * queue, groups consecutive operations of one kind into batches of up to ten, and passes each
 * batch to Execute, which wraps it in a storage callback. Callbacks are dropped while disk usage
 * or the downstream queue length is critical. A timer separately trims the table to the server's
 * alarm limit once a delayed delete has been requested.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Core.Api.Notification;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Storage;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Storage.Query;
namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public class AlarmServerStorage : IAlarmServerStorage, IDisposable
	{
		/// <summary>
		/// Timer, wait and stopwatch values below are in milliseconds: the first trim check runs
		/// after 60 s and then every 5 minutes.
		/// </summary>
		private const int DeleteTimerDueTime = 60000;
		private const int DeleteTimerPeriod = 300000;
		/// <summary>
		/// The queue thread sleeps 1 s between passes when the storage flushes locally, otherwise
		/// 10 s.
		/// </summary>
		private const int LocalFlushWaitTime = 1000;
		private const int DefaultWaitTime = 10000;
		/// <summary>
		/// Downstream queue limits: at half of the limit the load counts as above normal, and above
		/// the limit it counts as high or critical.
		/// </summary>
		private const int MaxQueueCountWinCE = 10000;
		private const int MaxQueueCountDesktop = 100000;
		/// <summary>
		/// Disk usage is queried at most once per 20 s; between queries the last result in
		/// m_DiskLoad is reused.
		/// </summary>
		private const int StorageCheckInterval = 20000;
		private const int CriticalPhysicalMemoryLoad = 90;
		/// <summary>
		/// Number of items at which a batch of one kind is written before the whole snapshot has
		/// been processed.
		/// </summary>
		private const int BatchSize = 10;
		private IEnqueuedStorageOperations m_EnqueuedStorageOperations;
		private readonly ILazy<IStorageCacheService> m_StorageCacheService;
		private readonly ILazy<ISystemInformationService> m_SystemInformationService;
		private readonly ILazy<IAlarmEventFactory> m_AlarmEventFactory;
		/// <summary>
		/// Last load level seen, so that log entries and notifications are raised only when the
		/// level changes, not on every call.
		/// </summary>
		private StorageLoad m_QueueLoad;
		private StorageLoad m_DiskLoad;
		private INotification m_LoadNotification;
		private INotification m_DiskNotification;
		/// <summary>
		/// Shared between caller threads and the storage thread, always accessed under a lock on
		/// itself.
		/// </summary>
		private readonly Queue<PendingOperation> m_PendingOperations;
		/// <summary>
		/// The batch lists below are filled and cleared only by the storage thread inside
		/// ProcessQueue.
		/// </summary>
		private readonly List<IStorableOverwriteItem> m_OverwriteItems;
		private readonly List<IStorableItem> m_UpdateItems;
		private readonly List<IStorableItem> m_DeleteItems;
		private readonly List<Guid> m_DeleteIds;
		private readonly List<PendingOperation> m_DeleteQueries;
		private bool m_IsDisposed;
		private readonly Thread m_StorageThread;
		private readonly ManualResetEvent m_WakeUpEvent;
		private bool m_DelayedDelete;
		private readonly Timer m_DeleteTimer;
		private readonly IAlarmServer m_AlarmServer;
		private readonly IStorage m_Storage;
		/// <summary>
		/// Serializes Execute between the storage thread and callers of UpdateSync and DeleteSync,
		/// which run Execute on their own thread.
		/// </summary>
		private readonly object m_SyncRoot;
		private Stopwatch m_StorageCheckStopwatch;
		private static readonly ILog Log=LogManager.GetLogger(typeof(AlarmServerStorage));
		public AlarmServerStorage(IAlarmServer alarmServer,IStorage storage=null):this(alarmServer,storage,ServiceContainerCF.GetServiceLazy<IStorageCacheService>(),ServiceContainerCF.GetServiceLazy<ISystemInformationService>(),ServiceContainerCF.GetServiceLazy<IAlarmEventFactory>())
		{
		}
		public AlarmServerStorage(IAlarmServer alarmServer,IStorage storage,ILazy<IStorageCacheService> storageCacheService,ILazy<ISystemInformationService> systemInformationService,ILazy<IAlarmEventFactory> alarmEventFactory)
		{
			m_AlarmServer=alarmServer;
			m_AlarmEventFactory=alarmEventFactory;
			m_SystemInformationService=systemInformationService;
			m_StorageCacheService=storageCacheService;
			// A storage passed in takes precedence; otherwise it is looked up by name from the
			// cache service, and a null result stops construction.
			m_Storage=storage??m_StorageCacheService.Value.GetStorage("AlarmServerStorage");
			if(m_Storage==null)
			{
				throw new Exception("Cannot get valid storage object for AlarmServer.");
			}
			m_SyncRoot=new object();
			m_OverwriteItems=new List<IStorableOverwriteItem>();
			m_PendingOperations=new Queue<PendingOperation>();
			m_StorageThread=new Thread(ProcessQueue);
			m_StorageThread.IsBackground=true;
			m_StorageThread.Name="AlarmServerStorageThread";
			m_DeleteItems=new List<IStorableItem>();
			// The delete timer runs on a thread-pool thread, so OnDeleteTimer can run at the same
			// time as the queue thread.
			m_DeleteTimer=new Timer(OnDeleteTimer,null,DeleteTimerDueTime,DeleteTimerPeriod);
			m_UpdateItems=new List<IStorableItem>();
			m_DeleteQueries=new List<PendingOperation>();
			m_DeleteIds=new List<Guid>();
			m_WakeUpEvent=new ManualResetEvent(false);
			// The thread starts last, after every collection it reads has been created.
			m_StorageThread.Start();
		}
		void IDisposable.Dispose()
		{
			if(m_DeleteTimer!=null)
			{
				m_DeleteTimer.Dispose();
			}
			// Setting the flag and then the event lets ProcessQueue leave its wait at once instead
			// of after the full wait time; within this class only Dispose sets the event.
			m_IsDisposed=true;
			if(m_WakeUpEvent!=null)
			{
				m_WakeUpEvent.Set();
			}
		}
		private IEnqueuedStorageOperations EnqueuedStorageOperations
		{
			get
			{
				// Fetched from the cache service on first use and cast to
				// IEnqueuedStorageOperations; the interface setter can replace it.
				return m_EnqueuedStorageOperations??(m_EnqueuedStorageOperations=(IEnqueuedStorageOperations)m_StorageCacheService.Value.GetStorage("AlarmServerEnqueuedStorage"));
			}
			set
			{
				m_EnqueuedStorageOperations=value;
			}
		}
		private bool IsLocallyFlushed
		{
			get
			{
				ILocallyHostedStorage iLocallyHostedStorage=m_Storage as ILocallyHostedStorage;
				if(iLocallyHostedStorage==null)
				{
					return false;
				}
				// A storage counts as locally flushed only if it is locally hosted and has a
				// positive FlushInterval; ProcessQueue reads this once, when it starts.
				return iLocallyHostedStorage.FlushInterval>0;
			}
		}
		private string TableName
		{
			get
			{
				return m_AlarmServer.DataBaseTableName;
			}
		}
		private IList<IStorableItem> GetStorableItems(IList<IAlarmEvent> list)
		{
			// Keeps only elements that are storable items whose TableName matches the server's
			// table; other events are dropped silently.
			return (from IStorableItem storable in list.OfType<IStorableItem>()
				where IsInTable(storable)
				select storable).ToList();
		}
		private bool IsStoredInTable(IAlarmEvent alarmEvent)
		{
			return m_Storage!=null&&alarmEvent.TableName==TableName;
		}
		private void EnqueueDeleteIds(IEnumerable<Guid> ids)
		{
			EnqueueIds(OperationKind.DeleteIds,ids);
		}
		private void DeleteIdsSync(IEnumerable<Guid> ids)
		{
			// Goes straight to Execute on the caller's thread rather than through
			// m_PendingOperations, so it is not ordered behind operations still waiting in that
			// queue.
			this.Execute<string>(OperationKind.DeleteIdsSync,(from id in ids.ToList()
				select id.ToString()).ToList());
		}
		private void EnqueueIds(OperationKind type,IEnumerable<Guid> ids)
		{
			// Holding the lock for the whole loop keeps the ids contiguous in the queue; Enqueue
			// takes the same lock again, which Monitor allows on the same thread.
			lock(m_PendingOperations)
			{
				foreach(Guid current in ids)
				{
					Enqueue(new PendingOperation(type,null,current));
				}
			}
		}
		private void EnqueueItems(OperationKind type,IEnumerable<IStorableItem> list)
		{
			lock(m_PendingOperations)
			{
				foreach(IStorableItem current in list)
				{
					EnqueueItem(type,current);
				}
			}
		}
		private void EnqueueItem(OperationKind type,IStorableItem item)
		{
			Enqueue(new PendingOperation(type,item));
		}
		private void Enqueue(PendingOperation operation)
		{
			lock(m_PendingOperations)
			{
				// Synchronous updates must go through Execute directly, because the queue thread
				// only runs them asynchronously later.
				if(operation.Kind==OperationKind.UpdateItemsSync)
				{
					throw new ArgumentException("UpdateSync operations can not be delayed.");
				}
				m_PendingOperations.Enqueue(operation);
			}
		}
		private void ProcessQueue()
		{
			// The wait time is fixed for the life of the thread.
			int waitTime=(!IsLocallyFlushed)?DefaultWaitTime:LocalFlushWaitTime;
			while(!m_IsDisposed)
			{
				if(m_WakeUpEvent.WaitOne(waitTime,false))
				{
					if(m_IsDisposed)
					{
						return;
					}
					m_WakeUpEvent.Reset();
				}
				lock(m_PendingOperations)
				{
					// An empty queue is trimmed to release memory left from an earlier burst, and
					// the pass ends without touching the batches.
					if(!m_PendingOperations.Any<PendingOperation>())
					{
						m_PendingOperations.TrimExcess();
						continue;
					}
				}
				Queue<PendingOperation> queue;
				lock(m_PendingOperations)
				{
					// The snapshot is taken and the shared queue cleared under one lock, so
					// callers can keep enqueuing while the snapshot is written without blocking on
					// storage calls.
					queue=new Queue<PendingOperation>(m_PendingOperations);
					m_PendingOperations.Clear();
				}
				while(queue.Any<PendingOperation>())
				{
					PendingOperation operation=queue.Dequeue();
					switch(operation.Kind)
					{
					// Each case first writes every batch of the other kinds, so operations of
					// different kinds reach storage in queue order. For example U1, U2, D1 leaves
					// two updates in m_UpdateItems until D1 arrives, which writes the updates and
					// then starts the delete batch.
					case OperationKind.OverwriteItems:
						FlushBatches(OperationKind.OverwriteItems,false);
						m_OverwriteItems.Add(operation.Item2 as IStorableOverwriteItem);
						break;
					case OperationKind.UpdateItems:
						FlushBatches(OperationKind.UpdateItems,false);
						m_UpdateItems.Add(operation.Item2);
						break;
					case OperationKind.UpdateItemsSync:
						// Enqueue rejects this kind, so this branch only logs an error and stores
						// nothing.
						Log.Error(StringResolver.Resolve(" eℕ䙨⁲彭⭴屗⹆С",65160^32604));
						break;
					case OperationKind.DeleteItems:
						FlushBatches(OperationKind.DeleteItems,false);
						m_DeleteItems.Add(operation.Item2);
						break;
					case OperationKind.DeleteIds:
						FlushBatches(OperationKind.DeleteIds,false);
						m_DeleteIds.Add(operation.Id2);
						break;
					case OperationKind.DeleteQuery:
						FlushBatches(OperationKind.DeleteQuery,false);
						m_DeleteQueries.Add(operation);
						break;
					}
					// After each operation, any batch that has reached BatchSize is written, so a
					// run of 25 updates goes out as 10, 10 and, after the loop, 5.
					FlushBatches(OperationKind.None,true);
				}
				// Writes all remaining partial batches at the end of the snapshot.
				FlushBatches(OperationKind.None,false);
			}
		}
		private void FlushBatches(OperationKind caller,bool onlyFullBatches=false)
		{
			// The batch of the caller's own kind is skipped so that it can keep growing; passing
			// None includes every kind.
			if(caller!=OperationKind.OverwriteItems)
			{
				if(!onlyFullBatches||m_OverwriteItems.Count>=BatchSize)
				{
					// Execute copies the list before the callback is queued, which is why clearing
					// the batch right after is allowed.
					this.Execute<IStorableOverwriteItem>(OperationKind.OverwriteItems,m_OverwriteItems);
					m_OverwriteItems.Clear();
				}
			}
			if(caller!=OperationKind.UpdateItems)
			{
				if(!onlyFullBatches||m_UpdateItems.Count>=BatchSize)
				{
					this.Execute<IStorableItem>(OperationKind.UpdateItems,m_UpdateItems);
					m_UpdateItems.Clear();
				}
			}
			if(caller!=OperationKind.DeleteItems)
			{
				if(!onlyFullBatches||m_DeleteItems.Count>=BatchSize)
				{
					this.Execute<IStorableItem>(OperationKind.DeleteItems,m_DeleteItems);
					m_DeleteItems.Clear();
				}
			}
			if(caller!=OperationKind.DeleteIds)
			{
				if(!onlyFullBatches||m_DeleteIds.Count>=BatchSize)
				{
					this.Execute<string>(OperationKind.DeleteIds,m_DeleteIds.ConvertAll<string>(id=>id.ToString()));
					m_DeleteIds.Clear();
				}
			}
			if(caller!=OperationKind.DeleteQuery)
			{
				if(!onlyFullBatches||m_DeleteQueries.Count>=BatchSize)
				{
					this.Execute<PendingOperation>(OperationKind.DeleteQuery,m_DeleteQueries);
					m_DeleteQueries.Clear();
				}
			}
		}
		private void Execute<T0>(OperationKind type,IList<T0> list)
		{
			lock(m_SyncRoot)
			{
				// Empty lists are ignored, so FlushBatches can call this for every kind without
				// checks.
				if(list.Any<T0>())
				{
					switch(type)
					{
					case OperationKind.OverwriteItems:
					{
						// The items are copied into an array captured by the callback, because the
						// callback runs later while the source batch list is cleared and reused.
						IStorableOverwriteItem[] items=new List<IStorableOverwriteItem>(list as IEnumerable<IStorableOverwriteItem>).ToArray();
						EnqueueAsync(delegate(IStorageQuery q)
						{
							q.Replace(items);
						});
						break;
					}
					case OperationKind.UpdateItems:
					{
						IStorableItem[] items=new List<IStorableItem>(list as IEnumerable<IStorableItem>).ToArray();
						EnqueueAsync(delegate(IStorageQuery q)
						{
							q.Update(items,true);
						});
						break;
					}
					case OperationKind.UpdateItemsSync:
					{
						IStorableItem[] items=new List<IStorableItem>(list as IEnumerable<IStorableItem>).ToArray();
						EnqueueSync(delegate(IStorageQuery q)
						{
							q.Update(items,true);
						});
						break;
					}
					case OperationKind.DeleteItems:
					{
						IStorableItem[] items=new List<IStorableItem>(list as IEnumerable<IStorableItem>).ToArray();
						EnqueueAsync(delegate(IStorageQuery q)
						{
							q.Delete(items);
						});
						break;
					}
					case OperationKind.DeleteIds:
					{
						// For DeleteIds and DeleteIdsSync, T0 is string: Guid ids are converted to
						// text before reaching here.
						T0[] ids=list.ToArray();
						EnqueueAsync(delegate(IStorageQuery q)
						{
							q.Delete<T0>(TableName,ids);
						});
						break;
					}
					case OperationKind.DeleteIdsSync:
					{
						T0[] ids=list.ToArray();
						EnqueueSync(delegate(IStorageQuery q)
						{
							q.Delete<T0>(TableName,ids);
						});
						break;
					}
					case OperationKind.DeleteQuery:
					{
						// Each delete query becomes its own callback, deleting the rows that match
						// its WHERE expression from the table named by the operation's event.
						List<PendingOperation> deleteQueries=new List<PendingOperation>(list.OfType<PendingOperation>());
						using(List<PendingOperation>.Enumerator enumerator=deleteQueries.GetEnumerator())
						{
							while(enumerator.MoveNext())
							{
								// Copied into a local per iteration so that each callback captures
								// its own operation.
								PendingOperation opToProcess=enumerator.Current;
								EnqueueAsync(delegate(IStorageQuery q)
								{
									q.Delete(opToProcess.Item2.TableName,opToProcess.Where2,0,null);
								});
							}
						}
						break;
					}
					}
				}
			}
		}
		private void EnqueueAsync(Action<IStorageQuery> callback)
		{
			// While disk usage or the downstream queue is critical, the callback is dropped
			// without being queued or reported to the caller.
			if(!IsDiskCriticallyLow())
			{
				if(!IsQueueOverloaded())
				{
					EnqueuedStorageOperations.EnqueueAsync(callback,null);
				}
			}
		}
		private void EnqueueSync(Action<IStorageQuery> callback)
		{
			if(!IsDiskCriticallyLow())
			{
				if(!IsQueueOverloaded())
				{
					EnqueuedStorageOperations.EnqueueSync(callback);
				}
			}
		}
		private bool IsDiskCriticallyLow()
		{
			// Between checks the cached state decides; the first call always checks because the
			// stopwatch is created then.
			if(!IsTimeToCheckStorage())
			{
				return m_DiskLoad==StorageLoad.Critical;
			}
			if(m_SystemInformationService!=null)
			{
				if(m_SystemInformationService.Value.StorageIsCriticallyLow)
				{
					int storageMemoryLoad=m_SystemInformationService.Value.StorageMemoryLoad;
					StringBuilder stringBuilder=new StringBuilder();
					stringBuilder.AppendFormat(TextsCF.PercentOfDiskUsedFormat,storageMemoryLoad).AppendLine();
					stringBuilder.AppendLine(TextsCF.AlarmLoggingDisabled).AppendLine(TextsCF.DataLoggingDisabled);
					// The disk notification is added again on every check while usage stays
					// critical, but the system tag and error log are set only on the transition to
					// critical.
					ShowDiskNotification(stringBuilder.ToString());
					if(m_DiskLoad!=StorageLoad.Critical)
					{
						SetStorageErrorSystemTag(stringBuilder.ToString());
						Log.Error(stringBuilder);
						m_DiskLoad=StorageLoad.Critical;
					}
					return m_DiskLoad==StorageLoad.Critical;
				}
			}
			// Reached when the service reports no critical disk or when no service wrapper is
			// present; a previous critical state is cleared and its notification removed.
			if(m_DiskLoad!=StorageLoad.Normal)
			{
				RemoveDiskNotification();
				Log.Info("Alarm storage disk usage has returned to normal.");
				m_DiskLoad=StorageLoad.Normal;
			}
			return m_DiskLoad==StorageLoad.Critical;
		}
		private bool IsTimeToCheckStorage()
		{
			// Returns true on the first call and then at most once per 20 s, restarting the
			// interval each time it returns true.
			if(m_StorageCheckStopwatch==null)
			{
				m_StorageCheckStopwatch=new Stopwatch();
			}
			else
			{
				if(m_StorageCheckStopwatch.ElapsedMilliseconds<StorageCheckInterval)
				{
					return false;
				}
			}
			m_StorageCheckStopwatch.Reset();
			m_StorageCheckStopwatch.Start();
			return true;
		}
		private bool IsQueueOverloaded()
		{
			StorageLoad storageLoad;
			// Example on desktop, limit 100000: below 50000 queued is normal, 50000 to 100000 is
			// above normal, and above 100000 is high, or critical when physical memory load is at
			// least 90.
			if(EnqueuedStorageOperations.Count<MaxQueueCount/2)
			{
				storageLoad=StorageLoad.Normal;
			}
			else
			{
				if(EnqueuedStorageOperations.Count>MaxQueueCount)
				{
					storageLoad=((m_SystemInformationService.Value.PhysicalMemoryLoad>=CriticalPhysicalMemoryLoad)?StorageLoad.Critical:StorageLoad.High);
				}
				else
				{
					storageLoad=StorageLoad.AboveNormal;
				}
			}
			string logMessage;
			// Only changes of level are logged or notified; staying at one level produces nothing.
			if(m_QueueLoad!=StorageLoad.Critical&&storageLoad==StorageLoad.Critical)
			{
				logMessage=TextsCF.AlarmServerOverloaded;
				SetStorageErrorSystemTag(logMessage);
				ShowLoadNotification(logMessage);
				Log.ErrorFormat("Alarm server overloaded, currently {0} alarms in queue.",EnqueuedStorageOperations.Count);
			}
			else
			{
				if(m_QueueLoad!=StorageLoad.High&&storageLoad==StorageLoad.High)
				{
					logMessage=TextsCF.AlarmServerHighLoad;
					ShowLoadNotification(logMessage);
					Log.ErrorFormat("Alarm server load is high, currently {0} alarms in queue.",EnqueuedStorageOperations.Count);
				}
				else
				{
					if(m_QueueLoad!=StorageLoad.AboveNormal&&storageLoad==StorageLoad.AboveNormal)
					{
						Log.WarnFormat("Alarm server load is above normal, currently {0} alarms in queue.",EnqueuedStorageOperations.Count);
					}
					else
					{
						if(m_QueueLoad!=StorageLoad.Normal&&storageLoad==StorageLoad.Normal)
						{
							RemoveLoadNotification();
							Log.InfoFormat("Alarm server load is back to normal, currently {0} alarms in queue.",EnqueuedStorageOperations.Count);
						}
					}
				}
			}
			m_QueueLoad=storageLoad;
			// Only critical blocks enqueuing; high load still lets operations through, with a
			// notification shown.
			return m_QueueLoad==StorageLoad.Critical;
		}
		private int MaxQueueCount
		{
			get
			{
				if(!PeldevioApplication.IsWinCEPlatform)
				{
					return MaxQueueCountDesktop;
				}
				return MaxQueueCountWinCE;
			}
		}
		private void ShowLoadNotification(string message)
		{
			m_LoadNotification=ShowNotification(m_LoadNotification,message);
		}
		private void RemoveLoadNotification()
		{
			RemoveNotification(m_LoadNotification);
			m_LoadNotification=null;
		}
		private void ShowDiskNotification(string message)
		{
			m_DiskNotification=ShowNotification(m_DiskNotification,message);
		}
		private void RemoveDiskNotification()
		{
			RemoveNotification(m_DiskNotification);
			m_DiskNotification=null;
		}
		private INotification ShowNotification(INotification notification,string message)
		{
			INotifierService serviceSafe=ServiceContainerCF.GetServiceSafe<INotifierService>();
			if(serviceSafe==null)
			{
				// Without a notifier service nothing is shown and the existing reference is
				// returned unchanged.
				return notification;
			}
			if(notification==null)
			{
				// Bitmap and message are set only when a notification is first created; an
				// existing one is re-added with its original message.
				notification=serviceSafe.CreateNotification();
				notification.Bitmap=StorageBitmap;
				notification.Message=message;
			}
			serviceSafe.Add(notification);
			return notification;
		}
		private void RemoveNotification(INotification notification)
		{
			if(notification==null)
			{
				return;
			}
			INotifierService serviceSafe=ServiceContainerCF.GetServiceSafe<INotifierService>();
			if(serviceSafe==null)
			{
				return;
			}
			serviceSafe.Remove(notification);
		}
		private void SetStorageErrorSystemTag(string errorText)
		{
      ServiceContainerCF.GetServiceSafe<IStorageClientService>().SetStorageErrorSystemTag(errorText);
		}
		private System.Drawing.Bitmap StorageBitmap
		{
			get
			{
				return ServiceContainerCF.GetService<IStorageClientService>().StorageBitmap;
			}
		}
		private void OnDeleteTimer(object o)
		{
			// The flag is set through IAlarmServerStorage.DelayedDelete, so trimming happens only
			// after the alarm server asks for it.
			if(!m_DelayedDelete)
			{
				return;
			}
			// Below the server's threshold the flag stays set, so the row count is checked again
			// on the next tick.
			if(m_Storage.Query.Count(TableName,null)<m_AlarmServer.DeleteAlarmsInDatabaseThreshold)
			{
				return;
			}
			IEnumerable<IAlarmEventEntry> alarmEntries;
			try
			{
				// Reads every entry of the alarm table; a reader failure is logged and the flag
				// stays set for the next tick.
				alarmEntries=m_Storage.Query.Select<IEnumerable<IAlarmEventEntry>>(new Func<IDataReader,IEnumerable<IAlarmEventEntry>>(m_AlarmServer.AlarmEventFactory.Create),TableName,null,null);
			}
			catch(StorageReaderException ex)
			{
				Log.Error(ex.Message,ex);
				return;
			}
			AlarmEventList alarmEventList=new AlarmEventList();
			foreach(IAlarmEventEntry current in alarmEntries)
			{
				try
				{
					IAlarmEvent alarmEvent=m_AlarmServer.CreateAlarmEvent(current);
					alarmEvent.SetupNewAlarmEvent(m_AlarmServer,current);
					alarmEventList.Add(alarmEvent);
				}
				catch(Exception e)
				{
					// An entry that cannot be turned into an alarm event is logged and left out of
					// the sorted list.
					Log.Error("Cannot delete alarm in the alarm server database: ",e);
				}
			}
			List<IAlarmEventLight> alarmsByPriority=alarmEventList.GetSortedByPriority();
			List<Guid> idsToDelete=new List<Guid>();
			// Example: 1200 stored entries and a maximum of 1000 give an excess of 200, so the
			// first 200 ids in the order returned by GetSortedByPriority are queued for deletion.
			int excessCount=alarmEntries.Count<IAlarmEventEntry>()-m_AlarmServer.MaxNumberOfAlarms;
			for(int i=0;i<excessCount;i++)
			{
				idsToDelete.Add(alarmsByPriority[i].Id);
			}
			if(idsToDelete.Count>0)
			{
				// The deletes go through the normal pending queue and are written by the storage
				// thread on its next pass.
				EnqueueDeleteIds(idsToDelete);
			}
			// Cleared only after a completed pass, so a trim that was skipped earlier is retried.
			m_DelayedDelete=false;
		}
		private bool TableExists(string tableName)
		{
			return m_Storage.Scheme.TableExists(tableName);
		}
		private void RemoveTable(string tableName)
		{
			m_Storage.Scheme.RemoveTable(tableName);
		}
		IEnqueuedStorageOperations IAlarmServerStorage.EnqueuedStorageOperations
		{
			get
			{
				return this.EnqueuedStorageOperations;
			}
			set
			{
				this.EnqueuedStorageOperations=value;
			}
		}
		bool IAlarmServerStorage.DelayedDelete
		{
			get
			{
				return m_DelayedDelete;
			}
			set
			{
				m_DelayedDelete=value;
			}
		}
		bool IAlarmServerStorage.TableExists(string tableName)
		{
			return TableExists(tableName);
		}
		void IAlarmServerStorage.RemoveTable(string tableName)
		{
			RemoveTable(tableName);
		}
		bool IAlarmServerStorage.IsStored(IAlarmEvent item)
		{
			return IsStoredInTable(item);
		}
		void IAlarmServerStorage.Delete(IList<IAlarmEvent> list)
		{
			IList<IStorableItem> storableItems=GetStorableItems(list);
			if(!storableItems.Any<IStorableItem>())
			{
				return;
			}
			EnqueueItems(OperationKind.DeleteItems,storableItems);
		}
		void IAlarmServerStorage.Delete(IEnumerable<Guid> ids)
		{
			EnqueueDeleteIds(ids);
		}
		void IAlarmServerStorage.Delete(IAlarmEvent item)
		{
			if(!IsStoredInTable(item))
			{
				return;
			}
			EnqueueItem(OperationKind.DeleteItems,item);
		}
		void IAlarmServerStorage.Delete(IAlarmEvent alarmEvent,WhereExpression whereExpression)
		{
			// No table check is made here; at write time the rows are removed from the table named
			// by alarmEvent that match whereExpression.
			Enqueue(new PendingOperation(OperationKind.DeleteQuery,alarmEvent,default(Guid),whereExpression));
		}
		void IAlarmServerStorage.Update(IList<IStorableItem> list)
		{
			EnqueueItems(OperationKind.UpdateItems,list);
		}
		void IAlarmServerStorage.UpdateSync(IList<IStorableItem> list)
		{
			// Runs on the caller's thread through EnqueueSync, bypassing the pending queue and its
			// batching.
			this.Execute<IStorableItem>(OperationKind.UpdateItemsSync,list);
		}
		void IAlarmServerStorage.Save(IAlarmEvent alarmEvent)
		{
			if(!IsStoredInTable(alarmEvent))
			{
				return;
			}
			// The display text is refreshed before queuing so that the stored row carries the
			// current text.
			alarmEvent.UpdateDisplayText();
			Enqueue(new PendingOperation(OperationKind.UpdateItems,alarmEvent));
		}
		void IAlarmServerStorage.Save(IAlarmEvent alarmEvent,IAlarmEventLight oldAlarmEventLight)
		{
			if(!IsStoredInTable(alarmEvent))
			{
				return;
			}
			alarmEvent.UpdateDisplayText();
			// The new event replaces the row keyed by the old event's primary key, written later
			// through Replace.
			IStorableOverwriteItem item=new StorableOverwriteItem(alarmEvent,((IStorableItem)oldAlarmEventLight).PrimaryKey,true);
			Enqueue(new PendingOperation(OperationKind.OverwriteItems,item));
		}
		IEnumerable<IAlarmEventEntry> IAlarmServerStorage.CreateAlarmEventEntries()
		{
			// Uses the lazily resolved factory to turn each data reader row of the alarm table
			// into an entry.
			return m_Storage.Query.Select<IEnumerable<IAlarmEventEntry>>(new Func<IDataReader,IEnumerable<IAlarmEventEntry>>(m_AlarmEventFactory.Value.Create),TableName,null,null);
		}
		IList<IStorableItem> IAlarmServerStorage.StorableItems(IList<IAlarmEvent> list)
		{
			return GetStorableItems(list);
		}
		void IAlarmServerStorage.DeleteSync(IEnumerable<Guid> ids)
		{
			DeleteIdsSync(ids);
		}
		private bool IsInTable(IStorableItem storable)
		{
			return storable.TableName==TableName;
		}
		/// <summary>
		/// Immutable record of one queued request: Item2 holds the item for item kinds and the
		/// event whose table is used for DeleteQuery, Id2 the id for DeleteIds, and Where2 the
		/// condition for DeleteQuery.
		/// </summary>
		private class PendingOperation
		{
			private readonly OperationKind m_Kind;
			private readonly IStorableItem m_Item;
			private readonly Guid m_Id;
			private readonly WhereExpression m_Where;
			public PendingOperation(OperationKind operationCode,IStorableItem items,Guid id=default(Guid),WhereExpression whereExpression=null)
			{
				this.m_Kind=operationCode;
				this.m_Item=items;
				this.m_Id=id;
				this.m_Where=whereExpression;
			}
			public OperationKind Kind
			{
				get
				{
					return this.m_Kind;
				}
			}
			public IStorableItem Item2
			{
				get
				{
					return this.m_Item;
				}
			}
			public Guid Id2
			{
				get
				{
					return this.m_Id;
				}
			}
			public WhereExpression Where2
			{
				get
				{
					return this.m_Where;
				}
			}
		}
		/// <summary>
		/// None is used only as the FlushBatches caller, meaning that batches of every kind may be
		/// written.
		/// </summary>
		private enum OperationKind
		{
			None,
			DeleteItems,
			DeleteIds,
			DeleteIdsSync,
			DeleteQuery,
			UpdateItems,
			UpdateItemsSync,
			OverwriteItems
		}
	}
}
