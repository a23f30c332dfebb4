using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.SignatureInterfaces.Screen;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;

namespace Peldevio.ApplicationFramework.Common.Data
{
	/// <summary>
	/// Implements the IDataItemProxyFactory interface, which allows the creation of DataItemProxies.
	/// </summary>
	public class DataItemProxyFactory : IDataItemProxyProvider, IDataItemProxyFactorySignature
	{
        #region Fields

        private readonly Dictionary<DataItemProxyCookie, List<IDataItemProxy>> recordProxies;
        private readonly Dictionary<string, IDictionary<string, uint>> nonRealTimeProxies;
        private readonly Dictionary<string, DataItemProxy> proxies;
        private readonly Dictionary<string, RealtimeDataItemProxy> realTimeProxies;
        private static DataItemProxyFactory instance;
        private IBatchActivationService batchActivationService;
        private string cookieName;
        private bool refreshingDataItems;
        private readonly bool validateConnection;
        private readonly object syncRoot = new object();

        #endregion

		#region Constructors

		/// <summary>
        /// Constructor.
		/// </summary>
        private DataItemProxyFactory()
		{
			recordProxies = new Dictionary<DataItemProxyCookie, List<IDataItemProxy>>();
            nonRealTimeProxies = new Dictionary<string, IDictionary<string, uint>>();
            proxies = new Dictionary<string, DataItemProxy>();
            realTimeProxies = new Dictionary<string, RealtimeDataItemProxy>();

            validateConnection = !Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode;
		}

		#endregion

        /// <summary>
        /// Gets/sets the instance
        /// </summary>
	    public static DataItemProxyFactory Instance
        {
            get { return instance ?? (instance = new DataItemProxyFactory()); }
            set { instance = value; }
        }

        /// <summary>
        /// Creates a new proxy
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static DataItemProxy CreateProxy(string name)
        {
            return Instance.GetProxy(name);
        }

        /// <summary>
        /// Creates a new proxy
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static DataItemProxy CreateRealtimeProxy(string name)
        {
            return Instance.GetRealtimeProxy(name);
        }

        /// <summary>
        /// States if the connection has to be validated or not
        /// </summary>
        public bool ValidateConnection
        {
            get { return validateConnection; }
        }

        public DataItemProxy this[string name]
        {
            get { lock (syncRoot) { return GetProxy(name); } }
        }

        #region Properties

        private DataItemProxy[] Proxies
        {
            get
            {
                int index = proxies.Count;
                var proxyArray = new DataItemProxy[proxies.Count + realTimeProxies.Count];
                proxies.Values.CopyTo(proxyArray, 0);

                // Get all Realtime Proxies
                foreach (DataItemProxy proxy in realTimeProxies.Values)
                {
                    proxyArray[index++] = proxy;
                }  

                return proxyArray;
            }
        }

		#endregion

        #region Public methods

        /// <summary>
        /// Refresh all DataItems without causing a new ScanRequest (except one is needed)
        /// </summary>
        public void RefreshDataItems()
        {
            lock (syncRoot)
            {
                if (refreshingDataItems)
                {
                    return;
                }
                
                refreshingDataItems = true;

                try
                {
                    var dataItemsToRefresh = new List<DataItemProxy>();
                    IEnumerable<DataItemProxyCookie> cookiesWithoutAutoRefresh = recordProxies.Keys.Where(x => x.AutoRefresh);

                    foreach (var cookie in cookiesWithoutAutoRefresh)
                    {
                        dataItemsToRefresh.AddRange(recordProxies[cookie].OfType<DataItemProxy>());
                    }

                    foreach (var dataItemProxy in dataItemsToRefresh.Distinct())
                    {
                        dataItemProxy.RefreshValue(false);
                    }
                }
                finally
                {
                    refreshingDataItems = false;
                }
            }
        }

        /// <summary>
        /// Clears all proxies.
        /// </summary>
        public void Clear()
        {
            lock (syncRoot)
            {
                this.proxies.Clear();
                this.recordProxies.Clear();
                this.realTimeProxies.Clear();
                this.nonRealTimeProxies.Clear();
            }
        }

        /// <summary>
        /// Connect all proxies
        /// </summary>
        public void ConnectProxies()
        {
            lock (syncRoot)
            {
                int count = GetProxyCount();
                var proxiesArray = Proxies;

                for (int i = 0; i < proxiesArray.Length; i++)
                {
                    DataItemProxy proxy = proxiesArray[i];

                    if (!proxy.IsConnected)
                    {
                        proxy.Connect(true);
                    }
                }

                // Make sure all Proxies are connected. Still missing Proxies have been created while connecting.
                if (count != GetProxyCount())
                {
                    ConnectProxies();
                }
            }
        }

        /// <summary>
        /// Get a DataItemProxy for the specified DataItem
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public RealtimeDataItemProxy GetRealtimeProxy(string name)
        {
            lock (syncRoot)
            {
                return GetProxy(name, cookieName, realTimeProxies);
            }
        }

        /// <summary>
        /// Get a DataItemProxy for the specified DataItem
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public DataItemProxy GetProxy(string name)
        {
            lock (syncRoot)
            {
                return GetProxy(name, cookieName);
            }
        }

        /// <summary>
        /// Gets a data item proxy without refreshing its value.
        /// </summary>
        /// <param name="name">Name of data item</param>
        /// <returns></returns>
        public IDataItemProxy GetNonRefreshedProxy(string name)
        {
            lock (syncRoot)
            {
                return GetNonRefreshedProxy(name, cookieName);
            }
        }

        /// <summary>
        /// Gets a DataItemProxy for the specified DataItem
        /// </summary>
        /// <param name="name"></param>
        /// <param name="screen"></param>
        /// <returns></returns>
        public DataItemProxy GetProxy(string name, IScreen screen)
        {
            lock (syncRoot)
            {
                return GetProxy(name, screen.ProxyCookie);
            }
        }

        /// <summary>
        /// Starts the recording of the requested DataItemProxies.
        /// </summary>
        /// <param name="cookieName">Name of the current cookie.</param>
        public void StartRecordProxies(string cookieName)
        {
            lock (syncRoot)
            {
                // Set current Cookie
                this.cookieName = cookieName;

                var cookie = new DataItemProxyCookie(cookieName, true);

                BatchActivationStart();

                if (!recordProxies.ContainsKey(cookie))
                {
                    // Add new Cookie
                    List<IDataItemProxy> proxyList = new List<IDataItemProxy>();
                    recordProxies.Add(cookie, proxyList);
                }
                else
                {
                    // Set existing cookie to active
                    var activeCookie = recordProxies.Keys.FirstOrDefault(x => x.Equals(cookie));

                    if (activeCookie != null)
                    {
                        activeCookie.AutoRefresh = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ends the recording of the DataItemProxies and stores all proxies found in the
        /// proxy list of the mapping dictionary.
        /// </summary>
        /// <param name="cookieName">String:    Name of the cookie which should be
        ///                                     recorded.</param>
        public void EndRecordProxies(string cookieName)
        {
            lock (syncRoot)
            {
                if(!string.IsNullOrEmpty(cookieName))
                {
                    IDictionary<string, uint> transactionIDs = BatchActivationCommitTransactions();

                    if (nonRealTimeProxies.ContainsKey(cookieName))
                    {
                        nonRealTimeProxies.Remove(cookieName);
                    }

                    nonRealTimeProxies.Add(cookieName, transactionIDs);
                }

                // Unselect Cookie -> No more recording
                this.cookieName = string.Empty;
            }
        }

        /// <summary>
        /// Start recording realtime proxies
        /// </summary>
        public void StartRecordRealtimeProxies()
        {
            lock (syncRoot)
            {
                this.cookieName = "RealtimeSystemTags";
                BatchActivationStart();
            }
        }

        /// <summary>
        /// End recording realtime proxies
        /// </summary>
        public void EndRecordRealtimeProxies()
        {
            lock (syncRoot)
            {
                BatchActivationCommitTransactions();
                this.cookieName = string.Empty;
            }
        }

        /// <summary>
        /// Transfer all proxies to a new cookie
        /// </summary>
        /// <param name="sourceCookie">Source Cookie</param>
        /// <param name="targetCookie">Target Cookie</param>
        public void TransferProxies(string sourceCookie, string targetCookie)
        {
            lock (syncRoot)
            {
                var cookie = new DataItemProxyCookie(sourceCookie, true);
                List<IDataItemProxy> sourceList;

                if (!recordProxies.TryGetValue(cookie, out sourceList))
                {
                    return;
                }

                List<IDataItemProxy> targetList;
                if (!recordProxies.TryGetValue(new DataItemProxyCookie(targetCookie, true), out targetList))
                {
                    return;
                }

                // Add to target list
                targetList.AddRange(sourceList);

                sourceList.Clear();
                recordProxies.Remove(cookie);
            }
        }

        /// <summary>
        /// Disconnects realtime proxies
        /// </summary>
        /// <param name="fullNames"></param>
        public void DisconnectRealtimeProxies(IEnumerable<string> fullNames)
        {
            lock (syncRoot)
            {
                BatchActivationStart();

                foreach (var fullName in fullNames)
                {
                    RealtimeDataItemProxy proxy;
                    if (!realTimeProxies.TryGetValue(fullName, out proxy))
                    {
                        continue;
                    }

                    ((IDataItemProxy)proxy).Disconnect();

                    // Proxy has no more connected clients - remove it
                    if (proxy.ConnectedClients > 0)
                    {
                        continue;
                    }

                    realTimeProxies.Remove(fullName);
                }

                BatchActivationCommitTransactions();
            }
        }

        /// <summary>
        /// Disconnects proxies.
        /// </summary>
        /// <param name="cookieName">Cookie reference for the current screen</param>
        public void DisconnectProxies(string cookieName)
        {
            lock (syncRoot)
            {
                RemoveProxies(cookieName);
                RemoveNonRealtimeProxies(cookieName);
            }
        }

        /// <summary>
        /// Removes the cookie name from the dictionaries.
        /// </summary>
        /// <param name="cookieName">String:  Name of the cookie which should be removed.</param>
        public void RemoveProxyCookie(string cookieName)
        {
            lock (syncRoot)
            {
                RemoveProxies(cookieName);
                RemoveCookie(cookieName);
            }
        }

        /// <summary>
        /// Deactivates proxies.
        /// </summary>
        /// <param name="cookieName">Cookie reference for the current screen</param>
        public void DeactivateProxies(string cookieName)
        {
            lock (syncRoot)
            {
                RemoveProxies(cookieName);
                DeactivateNonRealtimeProxies(cookieName);
            }
        }

        /// <summary>
        /// Activates the specified proxies.
        /// </summary>
        /// <param name="cookieName">Cookie Name for the current screen</param>
        public void ActivateProxies(string cookieName)
        {
            lock (syncRoot)
            {
                ActivateProxies(cookieName, false);
            }
        }

        /// <summary>
        /// Activates data item proxies which are disconnected from runtime.
        /// </summary>
        /// <param name="cookieName">Cookie Name for the current screen</param>
        /// <remarks>Valid only for online designer. If the proxies were disconnected, a client connection will be added
        /// </remarks>
        public void ActivateProxiesIfClientDisconnected(string cookieName)
        {
            lock (syncRoot)
            {
                ActivateProxies(cookieName, true);
            }
        }

        /// <summary>
        /// Sets all the data item proxies to active or inactive 
        /// </summary>
        /// <param name="cookieName">Cookie Name for screen from which proxies are created</param>
        /// <param name="isActive">Boolean indicating whether to make proxies active or inactive</param>
        public void SetActivityOnDataItemProxies(string cookieName, bool isActive)
        {
            lock (syncRoot)
            {
                DataItemProxyCookie cookie = new DataItemProxyCookie(cookieName, true);
                if (recordProxies.ContainsKey(cookie))
                {
                    List<IDataItemProxy> itemProxies = recordProxies[cookie];
                    foreach (IDataItemProxy dataItemProxy in itemProxies)
                    {
                        IDataItemProxyActivity activity = (IDataItemProxyActivity)dataItemProxy;
                        if (isActive)
                        {
                            activity.Activate();
                        }
                        else
                        {
                            activity.Deactivate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Aborts the batch activation transactions recorded for the specified cookie and removes
        /// the cookie from the non-realtime mapping.
        /// </summary>
        /// <param name="cookieName">String:    Name of the cookie which should be removed.</param>
        private void RemoveProxies(string cookieName)
        {           
            //Return if the cookie is not available ... It wont be available if all the screens are loaded using non-realtime proxies..
            IDictionary<string, uint> transactionIDs;
            if (!nonRealTimeProxies.TryGetValue(cookieName, out transactionIDs))
            {
                return;
            }

            BatchActivationAbortTransactions(transactionIDs);
            nonRealTimeProxies.Remove(cookieName);
        }

        private void RemoveNonRealtimeProxies(string cookieName)
        {
            DataItemProxyCookie cookie = new DataItemProxyCookie(cookieName, true);
            if (!recordProxies.ContainsKey(cookie))
            {
                return;
            }

            BatchActivationStart();
            foreach (IDataItemProxy proxy in recordProxies[cookie])
            {
                if (proxy != null)
                {
                    proxy.Disconnect();
                }
            }
            BatchActivationCommitTransactions();
            recordProxies.Remove(cookie);
        }

        private void RemoveCookie(string cookieName)
        {
            DataItemProxyCookie cookie = new DataItemProxyCookie(cookieName, true);
            if (!recordProxies.ContainsKey(cookie))
            {
                return;
            }
            
            recordProxies.Remove(cookie);
        }

        private void DeactivateNonRealtimeProxies(string cookieName)
        {
            DataItemProxyCookie cookie = new DataItemProxyCookie(cookieName, true);
            if (!recordProxies.ContainsKey(cookie))
            {
                return;
            }

            BatchActivationStart();
            IEnumerable<IDataItemProxy> nonRealTimeProxies = recordProxies[cookie].Where(dataItemProxy => dataItemProxy != null);
            foreach (var dataItemProxy in nonRealTimeProxies)
            {
                dataItemProxy.Disconnect();
            
                var proxyActivity = dataItemProxy as IDataItemProxyActivity;

                if (proxyActivity != null)
                {
                    proxyActivity.Deactivate();
                }
            }

            SetCookieActivityStatus(cookie, false);
            BatchActivationCommitTransactions();
        }
        
        /// <summary>
        /// Activates the specified proxies.
        /// </summary>
        /// <param name="cookieName">Cookie Name corresponding to screen</param>
        /// <param name="addClientConnectionIfDisconnected">Indicates whether to add a client connection for the proxy if the proxy is disconnected</param>
        private void ActivateProxies(string cookieName, bool addClientConnectionIfDisconnected)
        {
            if (!recordProxies.ContainsKey(new DataItemProxyCookie(cookieName, true)))
            {
                return;
            }

            var cookie = new DataItemProxyCookie(cookieName, true);

            BatchActivationStart();

            var proxies = recordProxies[cookie].ToArray();

            for (int i = 0; i < proxies.Length; i++)
            {
                var proxy = proxies[i];

                if (proxy != null)
                {
                    var proxyActivity = proxy as IDataItemProxyActivity;
                    var connectToReadFromRuntime = true;

                    if (proxyActivity != null)
                    {
                        if (addClientConnectionIfDisconnected)
                        {
                            if (proxyActivity.HasConnectedClients)
                            {
                                //Connect from the designer if it is disconnected from runtime
                                connectToReadFromRuntime = false;
                            }
                        }

                        proxyActivity.Activate();
                    }

                    proxy.Connect(connectToReadFromRuntime);
                }
            }

            SetCookieActivityStatus(cookie, true);
            BatchActivationCommitTransactions();
        }

        #endregion

        /// <summary>
        /// Set Activity status of cookie
        /// </summary>
        /// <param name="proxyCookie"></param>
        /// <param name="status"></param>
        private void SetCookieActivityStatus(DataItemProxyCookie proxyCookie, bool status)
        {
            var cookie = GetMatchingCookie(proxyCookie);

            if (cookie != null)
            {
                cookie.AutoRefresh = status;
            }
        }

        private DataItemProxyCookie GetMatchingCookie(DataItemProxyCookie cookie)
        {
            return recordProxies.Keys.FirstOrDefault(x => x.Equals(cookie));
        }

        #region Private helper methods

        private DataItemProxy GetProxy(string name, string cookieName)
        {
            var proxy = GetProxy(name, cookieName, proxies);

            if (IsRecordingProxies(cookieName))
            {
                var cookie = new DataItemProxyCookie(cookieName, true);
                if (recordProxies.ContainsKey(cookie))
                {
                    recordProxies[cookie].Add(proxy);
                }
            }

            return proxy;
        }

        private DataItemProxy GetNonRefreshedProxy(string name, string cookieName)
        {
            var proxy = GetNonRefreshedProxy(name, cookieName, proxies);
            
            if (IsRecordingProxies(cookieName))
            {
                var cookie = new DataItemProxyCookie(cookieName, true);
                if (recordProxies.ContainsKey(cookie))
                {
                    recordProxies[cookie].Add(proxy);
                }
            }

            return proxy;
        }

        private T GetProxy<T>(string name, string cookieName, IDictionary<string, T> proxies) where T : DataItemProxy, new()
        {
            //Return null if invalid fullname is received
            if(string.IsNullOrEmpty(name))
                return null;
            T proxy;

            if (proxies.TryGetValue(name, out proxy))
            {
                var connectToReadFromRuntime = (proxy.IsRealTimeProxy) || IsRecordingProxies(cookieName);
                proxy.Connect(connectToReadFromRuntime);
            }
            else
            {
                proxy = CreateAndConnectProxy<T>(name, cookieName);

                //Doesn't return proxy if not connected
                if (proxy != null)
                {
                    proxies.Add(name, proxy);
                }
            }

            return proxy;
        }

        private T GetNonRefreshedProxy<T>(string name, string cookieName, IDictionary<string, T> proxies) where T : DataItemProxy, new()
        {
            //Return null if invalid fullname is received
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            
            T proxy;

            return !proxies.TryGetValue(name, out proxy) ? GetProxy<T>(name, cookieName, proxies) : proxy;
        }

        private bool IsRecordingProxies(string recordProxies)
        {
            return !string.IsNullOrEmpty(recordProxies);
        }

        private T CreateAndConnectProxy<T>(string name, string cookieName) where T : DataItemProxy, new()
        {
            T proxy = new T();
            proxy.FullName = name;
            bool connectToReadFromRuntime = proxy.IsRealTimeProxy || IsRecordingProxies(cookieName);
            proxy.Connect(connectToReadFromRuntime);

            if (ValidateConnection && !proxy.IsConnected)
            {
                return null;
            }

            return proxy;
        }

        private int GetProxyCount()
        {
            return proxies.Count + realTimeProxies.Count;
        }

        private IBatchActivationService BatchActivationService
        {
            get { return batchActivationService ?? (batchActivationService = ServiceContainerCF.GetServiceSafe<IBatchActivationService>()); }
        }

        private void BatchActivationStart()
        {
            if (BatchActivationService != null)
            {
                BatchActivationService.BatchActivationStart();
            }
        }

        // ReSharper disable ReturnTypeCanBeEnumerable.Local // service might be null - can't return empty array
        private IDictionary<string, uint> BatchActivationCommitTransactions()
        // ReSharper restore ReturnTypeCanBeEnumerable.Local
        {
            if (BatchActivationService != null)
            {
                return BatchActivationService.BatchActivationCommitTransactions();
            }

            return new Dictionary<string, uint>(); 
        }


        private void BatchActivationAbortTransactions(IDictionary<string, uint> transactionIDs)
        {
            if (BatchActivationService != null)
            {
                BatchActivationService.BatchActivationAbortTransactions(transactionIDs);
            }
        }

        #endregion

       
        #region IDataItemProxyProvider Members

        IDataItemProxy IDataItemProxyProvider.this[string name]
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                lock (syncRoot)
                {
                    return this[name];
                }
            }
        }

        #endregion


        #region IDataItemProxyFactorySignature Members

        TProxy IDataItemProxyFactorySignature.GetProxy<TProxy>(string name, IScreenSignature screen)
        {
            lock (syncRoot)
            {
                Assert.IsType<IScreen>(screen);
                TProxy proxy = (TProxy)(object)GetProxy(name, (IScreen)screen);
                Assert.IsTrue(typeof(IDataItemProxy).IsAssignableFrom(typeof(TProxy)));
                return proxy;
            }
      
        }

        #endregion
    }
}
