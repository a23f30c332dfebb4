using System;
namespace Peldevio.ApplicationFramework.Common.Data
{
    /// <summary>
    ///  This class represents the DataItem proxy cookie.
    ///  All data items proxy have a DataItem Cookie. 
    ///  Running proxy are moved into an inactive state when there are no listeners to that proxy.  
    ///  A proxy is moved back to an Active state when a listener is attached to the proxy.
    /// </summary>
    internal class DataItemProxyCookie
    {
        /// <summary>
        /// Cookie that is unique to the proxy
        /// </summary>
        private readonly string _cookie;
        /// <summary>
        /// indicates whether the proxy is active or inactive.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Gets the proxys cookie
        /// </summary>
        public string Cookie
        {
            get { return _cookie; }
        }

        /// <summary>
        /// Indicates if the proxy is currently active or inactive
        /// </summary>
        public bool AutoRefresh
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        /// <summary>
        /// Data Item Proxy Cookie
        /// </summary>
        /// <param name="cookie">Cookie of the proxy</param>
        /// <param name="isActive">Set whether the proxy for the cookie is active or not.  Proxies without listeners are set to inactive.</param>
        public DataItemProxyCookie(string cookie, bool isActive = true)
        {
            _cookie = cookie;
            AutoRefresh = isActive;
        }

        /// <summary>
        /// Overriden Equals Method
        /// </summary>
        /// <param name="obj">Reference to the proxy cookie</param>
        /// <returns>Returns a bool indicating whether the caller and the reference are equal.</returns>
        public override bool Equals(object obj)
        {
            var dataItemProxyCookie = obj as DataItemProxyCookie;
            return dataItemProxyCookie != null && Cookie.Equals(dataItemProxyCookie.Cookie);
        }

        /// <summary>
        /// Returns the hash code of the cookie.
        /// </summary>
        public override int GetHashCode()
        {
            return Cookie.GetHashCode();
        }
    }
}
