using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
	public class OPCClientStatusService : IOPCClientStatusService
	{
		private readonly Dictionary<IDataSourceContainer, CommErrorInfoLogic> _commErrorInfoLogicMap;
		private readonly Timer _timer;

		private readonly TimeSpan DefaultCommErrorTimeToShow = TimeSpan.FromSeconds(6);
		private const int CommErrPollTimeSpeedMsec = 1000;

		private Bitmap _commErrorBitmap = null;

		private int _nbrOfActiveCommErrors;

		private const string kCommErrorBitmapResource = "Resources.Error3.png";

		public OPCClientStatusService()
		{
			TimeToShow = DefaultCommErrorTimeToShow;
			this._commErrorInfoLogicMap = new Dictionary<IDataSourceContainer, CommErrorInfoLogic>();

		    // handles refreshing the common comm error tags.
		    var timerCallback = new TimerCallback(this.RefreshCommErrorSystemTags);
		    this._timer = new Timer(timerCallback, null, CommErrPollTimeSpeedMsec, Timeout.Infinite);
		}

		private Bitmap _commErrorImage
		{
			get
			{
				if (_commErrorBitmap == null)
				{
					Stream stream = this.GetType().Module.Assembly.GetManifestResourceStream(this.GetType(), kCommErrorBitmapResource);
					if (stream != null)
					{
						_commErrorBitmap = new Bitmap(stream);
					}
				}
				return _commErrorBitmap;
			}
		}

		public TimeSpan TimeToShow
		{
			get { return CommErrorInfoLogic.TimeToShow; }
			set { CommErrorInfoLogic.TimeToShow = value; }
		}

		/// <summary>
		/// This should be called every second to set comm error indications at approiate time
		/// </summary>
		private void UpdateCommErrorIndications()
		{
			lock (this._commErrorInfoLogicMap)
			{
				foreach (var commErrorInfoLogic in this._commErrorInfoLogicMap.Values)
				{
					commErrorInfoLogic.UpdateVisibility();
				}
			}
		}

		/// <summary>
		/// This method will be called every CommErrPollTimeSpeedMsec msec to update the indications/tags.
		/// </summary>
		/// <param name="state"></param>
		private void RefreshCommErrorSystemTags(object state)
		{
			try
			{
                this.UpdateCommErrorIndications();
			}
			finally
			{
				// enable refire of callback
				this._timer.Change(CommErrPollTimeSpeedMsec, Timeout.Infinite);
			}
		}

		/// <summary>
		/// Registers a controller for notifications.
		/// </summary>
		/// <param name="dataSourceContainer">The controller to be registered for notifications.</param>
		protected virtual void RegisterController(IDataSourceContainer dataSourceContainer)
		{
			this.AddController(dataSourceContainer);
			this.RegisterServerInfo(dataSourceContainer);
		}

		/// <summary>
		/// Sets the status of a comm error.
		/// </summary>
		/// <param name="dataSourceContainer">The controller in error.</param>
		/// <param name="commErrorActive">The active/inactive status of the controller.</param>
		protected virtual void CommErrorSet(IDataSourceContainer dataSourceContainer,
		                                    bool commErrorActive)
		{
			if (dataSourceContainer == null)
			{
				return;
			}

			CommErrorInfoLogic commErrorInfoLogic;
			lock (this._commErrorInfoLogicMap)
			{
				commErrorInfoLogic = this._commErrorInfoLogicMap[dataSourceContainer];
			}
			// if the status was changed - update comm error system tags
			if (commErrorInfoLogic.IsCommErrorActive != commErrorActive)
			{
				commErrorInfoLogic.IsCommErrorActive = commErrorActive;
		        this.UpdateCommErrorSystemTags();
			}
		}

		/// <summary>
		/// Adds controller for communication error monitoring
		/// </summary>
		/// <param name="dataSourceContainer">The IDataSourceContainer to monitor.</param>
		private void AddController(IDataSourceContainer dataSourceContainer)
		{
			lock (this._commErrorInfoLogicMap)
			{
				this._commErrorInfoLogicMap.Add(dataSourceContainer, new CommErrorInfoLogic(this._commErrorImage));
			}
		}

		/// <summary>
		/// Registers with server info events for controller's communication error messages.
		/// </summary>
		/// <param name="dataSourceContainer">The IDataSourceContainer to monitor.</param>
		private void RegisterServerInfo(IDataSourceContainer dataSourceContainer)
		{
			if (dataSourceContainer == null)
			{
				return;
			}
		    
			(dataSourceContainer as DataSourceContainer).ServerInfo += this.OnServerInfo;
		}


		/// <summary>
		/// Event handler from server info events
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The ServerInfoArgs that contain the event data.</param>
		private void OnServerInfo(object sender, ServerInfoArgs e)
		{
			var dataSourceContainer = sender as IDataSourceContainer;

			if (dataSourceContainer == null)
			{
				return;
			}

			CommErrorInfoLogic commErrorInfoLogic;
			lock (this._commErrorInfoLogicMap)
			{
				commErrorInfoLogic = this._commErrorInfoLogicMap[dataSourceContainer];
			}
			commErrorInfoLogic.UpdateMessage(dataSourceContainer, e.InfoType, e.Message);

		    this.UpdateCommErrorSystemTags();
		}

		/// <summary>
		/// This is used to update the communication error system tags.
		/// </summary>
		private void UpdateCommErrorSystemTags()
		{
			var commErrorMessage = string.Empty;

			var latest = new DateTime();
			var nbrOfActive = 0;
			lock (this._commErrorInfoLogicMap)
			{
				var faultedCommWithMessages = this._commErrorInfoLogicMap.Values.Where(c => c.IsCommErrorActive);
				foreach (var commErrorInfoLogic in faultedCommWithMessages)
				{
					nbrOfActive++;
					// Use the most recent message
					if (commErrorInfoLogic.LatestCommErrorTime > latest)
					{
						commErrorMessage = commErrorInfoLogic.LatestCommErrorMessage;
						latest = commErrorInfoLogic.LatestCommErrorTime;
					}
				}
			}
			this._nbrOfActiveCommErrors = nbrOfActive;
			this.systemTagService.UpdateSystemTags(CommErrorInfoLogic.CommErrorNbrOfActiveTagInfo, nbrOfActive, false);
			this.systemTagService.UpdateSystemTags(CommErrorInfoLogic.CommErrorMessageTagInfo, commErrorMessage, false);
		}

		/// <summary>
		/// Gets SystemTagService.
		/// </summary>
		private ISystemTagServiceCF systemTagService
		{
			get { return ServiceContainerCF.GetService<ISystemTagServiceCF>(); }
		}

		#region IOPCClientStatusService Members

		[DebuggerStepThrough]
		void IOPCClientStatusService.RegisterController(IDataSourceContainer dataSourceContainer)
		{
			this.RegisterController(dataSourceContainer);
		}

		[DebuggerStepThrough]
		void IOPCClientStatusService.CommErrorSet(IDataSourceContainer dataSourceContainer, bool commErrorActive)
		{
			this.CommErrorSet(dataSourceContainer, commErrorActive);
		}

		/// <summary>
		/// Gets the total number of active comm errors across all data source containers using this service.
		/// </summary>
		int IOPCClientStatusService.NbrOfActiveCommErrors
		{
			get { return this._nbrOfActiveCommErrors; }
		}

		#endregion
	}
}
