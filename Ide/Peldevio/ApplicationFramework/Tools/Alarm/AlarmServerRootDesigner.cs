/*
 * Root designer of an alarm server component. It creates groups, items and summary alarms inside
 * designer transactions, and it hands copying, cut, paste, import and export to a lazily built
 * AlarmServerManager. A new item goes into the group found from the current selection. On load it
 * creates a default group when the server has none. Explicit storage-table interface members
 * forward to overridable properties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Core.Api.Feature;
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Controls.Alarm;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public class AlarmServerRootDesigner : DesignerBase, IExportableStorageTableSource, IStorageTableSourceIde, IStorageTableSource
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(AlarmServerRootDesigner));

		private AlarmServerManager _alarmServerManager;

		public IAlarmServer AlarmServer => (IAlarmServer)base.Component;

		private AlarmServerManager AlarmServerManager
		{
			get
			{
				// Built on first use from the component and the designer host, then kept, so the
				// host must be reachable by that time.
				if (_alarmServerManager == null)
				{
					_alarmServerManager = new AlarmServerManager(AlarmServer, (IDesignerHost)GetDesignerHost());
				}
				return _alarmServerManager;
			}
		}

		public AlarmServerRootDesigner()
			: base(typeof(AlarmServerDesignerView))
		{
		}

		protected override void LoadCompleted()
		{
			// With this feature active the method returns before EndInit, so no default group is
			// created and initialization is not ended here.
			if (ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<DisableDefaultDesignerItemsFeature>())
			{
				return;
			}
			if (AlarmServer.AlarmGroups.Count == 0)
			{
				CreateAlarmViewer();
			}
			((System.ComponentModel.ISupportInitialize)AlarmServer).EndInit();
		}

		internal void CreateNewAlarmItem(IComponent component)
		{
			// Only a group gets a new item; null, an alarm item or any other component leads to a
			// new group instead.
			if (component != null && component is IAlarmGroup)
			{
				CreateNewAlarmItem();
			}
			else
			{
				CreateNewAlarmGroup();
			}
		}

		internal void CreateSummaryAlarm(IComponent component)
		{
			SummaryAlarmControl summaryAlarmControl = new SummaryAlarmControl(null, null);
			IDesignerHost designerHost = GetDesignerHost();
			// The transaction makes the add one undo step; when Container.Add fails, the error is
			// shown and Cancel rolls back what the transaction recorded.
			using (DesignerTransaction designerTransaction = designerHost.CreateTransaction(TextsIde.UndoCreateAlarmBanner))
			{
				string name = CreateName(typeof(SummaryAlarmControl));
				AlarmServer.SummaryComponent = summaryAlarmControl;
				try
				{
					designerHost.Container.Add(summaryAlarmControl, name);
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
					designerTransaction.Cancel();
					return;
				}
				designerTransaction.Commit();
			}
		}

		internal void CreateNewAlarmItem()
		{
			AlarmItem alarmItem = new AlarmItem();
			alarmItem.Server = AlarmServer;
			IDesignerHost designerHost = GetDesignerHost();
			using (DesignerTransaction designerTransaction = designerHost.CreateTransaction(TextsIde.UndoCreateAlarm + alarmItem.Id))
			{
				// Without a group to hold the item, the transaction is cancelled and nothing is
				// added.
				IAlarmGroup alarmGroup = GetSelectedAlarmGroup();
				if (alarmGroup == null)
				{
					designerTransaction.Cancel();
					return;
				}
				string description = alarmGroup.Name + TextsIde.ToAlarmItemDescription;
				// Raised before the item is added, so the change to the group's AlarmItems is
				// announced ahead of the edit.
				FireComponentChanging(alarmGroup, "AlarmItems");
				string name = CreateName(typeof(AlarmItem), description);
				try
				{
					alarmGroup.AlarmItems.Add(alarmItem);
					designerHost.Container.Add(alarmItem, name);
				}
				catch (Exception ex)
				{
					System.Windows.Forms.MessageBox.Show(ex.Message);
					designerTransaction.Cancel();
					return;
				}
				designerTransaction.Commit();
			}
		}

		internal object AddDisabledAlarmPrefix(IAlarmGroup group)
		{
			return AlarmServerManager.AddDisabledAlarmPrefix(group);
		}

		internal void CopyAlarmItemProperties(IAlarmItem target, IAlarmItem source)
		{
			AlarmServerManager.CopyAlarmItem(target, source);
			// Runs after CopyAlarmItem, so these two values, derived from the source's values
			// through GetNextDataConnectionString, replace whatever the copy wrote.
			target.DataConnection = GetNextDataConnectionString(source.DataConnection);
			target.RemoteAcknowledge = GetNextDataConnectionString(source.RemoteAcknowledge);
		}

		private void CreateAlarmViewer()
		{
			CreateAlarmViewer(TextsIde.AlarmViewerDefaultName);
		}

		private void CreateAlarmViewer(string viewerName)
		{
			AlarmServerManager.CreateGroup(viewerName);
		}

		private IAlarmGroup GetSelectedAlarmGroup()
		{
			// The first alarm object in the selection decides: a group is returned as is, an item
			// yields its parent group (possibly null), and later objects are not checked.
			foreach (object item in base.m_CurrentSelection)
			{
				if (item is IAlarmBase)
				{
					if (item is IAlarmGroup)
					{
						return item as IAlarmGroup;
					}
					if (item is IAlarmItem)
					{
						return GetAlarmGroup(item as IAlarmItem);
					}
				}
			}
			log.Error("Can't create new alarm item - cannot obtain parent group of selection.");
			return null;
		}

		private IAlarmGroup GetAlarmGroup(IAlarmItem alarmItem)
		{
			foreach (IAlarmGroup alarmGroup in AlarmServer.AlarmGroups)
			{
				// Matches the item's GroupId against each group's Id; no match logs an error and
				// returns null.
				if (alarmGroup.Id == alarmItem.GroupId)
				{
					return alarmGroup;
				}
			}
			log.Error("Obtaining of alarm group failed.");
			return null;
		}

		private void CreateNewAlarmGroup()
		{
			// The generated component name becomes the new group's name.
			CreateAlarmViewer(CreateName(typeof(AlarmGroup)));
		}

		internal IAlarmGroup CreateNewCategory()
		{
			return AlarmServerManager.AddNewGroup();
		}

		internal IAlarmGroup CreateDefaultAlarmItem(IAlarmGroup group)
		{
			return AlarmServerManager.CopyGroup(group);
		}

		internal void Cut()
		{
			AlarmServerManager.Cut();
		}

		internal void Paste()
		{
			AlarmServerManager.Paste();
		}

		/// <summary>Imports alarm items through the alarm server manager's import.</summary>
		internal void ImportMessages()
		{
			AlarmServerManager.Import();
		}

		/// <summary>Exports the alarm items through the alarm server manager's export.</summary>
		internal void ExportMessages()
		{
			AlarmServerManager.Export();
		}

		string IStorageTableSource.TableName => DisplayName;

		string IStorageTableSource.DisplayGroup => DisplayGroup;

		string IStorageTableSource.FolderName => FolderName;

		string IStorageTableSource.Description => Description;

		string IStorageTableSource.DatabaseName => DatabaseName;

		bool IStorageTableSourceIde.CsvFileInRoot => CsvFileInRoot;

		/// <summary>
		/// The table name is the site name of the designer host's root component.
		/// </summary>
		protected virtual string DisplayName => ((IDesignerHost)DesignerHost).RootComponent.Site.Name;

		protected virtual string DisplayGroup => TextsIde.AlarmServerGroupName;

		protected virtual string FolderName => TextsIde.AlarmServerFolderName;

		protected virtual string Description => TextsIde.AlarmServerDatabaseExportDescription;

		/// <summary>
		/// Fixed database name, overridable like the other storage properties.
		/// </summary>
		protected virtual string DatabaseName => "ALARM_SERVER_01";

		protected virtual bool CsvFileInRoot => false;
	}
}
