using System;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework
{
    /// <summary>
    /// This class wraps specific data required by a route rule. A route rule holds a URL template, and this data required to invoke the contract instance.
    /// </summary>
    public class RouteData
    {
        /// <summary>
        /// Default no arg ctor
        /// </summary>
        public RouteData() { }

        /// <summary>
        /// Gets or sets the type of the contract model instance.
        /// </summary>
        /// <value>The type of the contract model instance.</value>
        private Type handlerType;
        public Type HandlerType
        {
            get { return handlerType; }
            set { handlerType = value; }
        }

        /// <summary>
        /// Gets or sets the path that this route template represents.
        /// </summary>
        /// <value>The path.</value>
        private string path;
        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        
        /// <summary>
        /// Gets or sets the codecs used when handling this request.
        /// </summary>
        /// <value>The codecs.</value>
        private IMediaTypeWriter[] codecs;
        public IMediaTypeWriter[] Codecs
        {
            get { return codecs; }
            set { codecs = value; }
        }

        /// <summary>
        /// Gets or sets the type of the resource when handling. This is <em>not</em>
        /// the contract instance type. This is the type of resource that will be
        /// set on the request (and is the type of resource that will be set
        /// on the response).
        /// </summary>
        /// <value>The type of the resource.</value>
        private Type resourceType;
        public Type ResourceType
        {
            get { return resourceType; }
            set { resourceType = value; }
        }

        /// <summary>
        /// A value indicating whether this route is exposed to anonymous users (defaults to false).
        /// </summary>
        private bool allowAnonymous;
        public bool AllowAnonymous
        {
            get => allowAnonymous;
            set => allowAnonymous = value;
        }

        /// <summary>
        /// If set to true the route will result in an redirect code if the user is not authenticated
        /// </summary>
        private bool redirectToLogin;
        public bool RedirectToLogin
        {
            get => redirectToLogin;
            set => redirectToLogin = value;
        }
    }
}
