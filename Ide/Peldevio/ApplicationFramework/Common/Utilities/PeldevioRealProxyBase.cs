/*
 * Puts a remoting RealProxy in front of a MarshalByRefObject, so callers hold a transparent proxy
 * whose identity outlives the wrapped object. Invoke answers GetHashCode, Equals and GetType
 * itself, using the hash code captured in the constructor and GetProxiedType. It forwards every
 * other call to the object that the subclass returns from GetRealObjectInternal. When that returns
 * null, add/remove calls for EventHandler or PropertyChangedEventHandler are accepted as no-ops,
 * and any other call throws ObjectDisposedException. GetRealObject unwraps such a proxy to that
 * same object, or passes other objects through.
 */
using Core.Component.Engine.Design;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Permissions;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// PeldevioRealProxyBase
    /// </summary>
    public abstract class PeldevioRealProxyBase : RealProxy
    {
        /// <summary>
        /// Method names that Invoke answers locally without touching the wrapped object.
        /// </summary>
        private const string GetHashCodeCmd = "GetHashCode";
        private const string EqualsCmd = "Equals";
        private const string GetTypeCmd = "GetType";

        /// <summary>
        /// The wrapped object's hash code, taken once in the constructor. It keeps GetHashCode and
        /// Equals stable after GetRealObjectInternal starts returning null.
        /// </summary>
        private readonly int identity;

        /// <summary>
        /// Invoke(IMessage msg)
        /// </summary>
        [DebuggerStepThrough]
        public override IMessage Invoke(IMessage msg)
        {
            // Every message is treated as a method call; another message type would throw
            // InvalidCastException.
            IMethodCallMessage methodCallMessage = (IMethodCallMessage)msg;
            IMethodReturnMessage methodReturnMessage = null;
            string methodName = methodCallMessage.MethodName;
            if (methodName == GetHashCodeCmd)
            {
                methodReturnMessage = new ReturnMessage(identity, new object[0], 0, methodCallMessage.LogicalCallContext, methodCallMessage);
            }
            else if (methodName == EqualsCmd)
            {
                // Calls this proxy's own Equals override, which compares the argument's hash code
                // with identity.
                methodReturnMessage = new ReturnMessage(Equals(methodCallMessage.GetArg(0)), new object[0], 0, methodCallMessage.LogicalCallContext, methodCallMessage);
            }
            else if (methodName == GetTypeCmd)
            {
                // GetProxiedType gives the type passed to the base constructor, which is the
                // runtime type of the wrapped object.
                methodReturnMessage = new ReturnMessage(GetProxiedType(), new object[0], 0, methodCallMessage.LogicalCallContext, methodCallMessage);
            }
            else
            {
                MarshalByRefObject realObjectInternal = GetRealObjectInternal();
                if (realObjectInternal != null)
                {
                    // Runs the call on the real object and returns its result, out arguments or
                    // exception as the reply message.
                    methodReturnMessage = RemotingServices.ExecuteMessage(realObjectInternal, methodCallMessage);
                }
                else
                {
                    if (methodCallMessage.MethodBase.MemberType == MemberTypes.Method)
                    {
                        MethodInfo methodInfo = (MethodInfo)methodCallMessage.MethodBase;
                        // A special-name method returning void with one handler parameter, such as
                        // add_Changed or remove_PropertyChanged, is treated as an event
                        // subscription.
                        if (methodInfo.IsSpecialName && !(methodInfo.ReturnType != typeof(void)))
                        {
                            ParameterInfo[] parameters = methodInfo.GetParameters();
                            if (parameters != null && parameters.Length == 1 && (typeof(EventHandler).IsAssignableFrom(parameters[0].ParameterType) || typeof(PropertyChangedEventHandler).IsAssignableFrom(parameters[0].ParameterType)))
                            {
                                // Subscribing to or unsubscribing from a released object quietly
                                // does nothing instead of throwing.
                                return new ReturnMessage(null, null, 0, methodCallMessage.LogicalCallContext, methodCallMessage);
                            }
                        }
                    }
                    // Any other member called after the real object is gone reports the proxied
                    // type name as disposed.
                    throw new ObjectDisposedException(methodCallMessage.TypeName);
                }
            }
            return methodReturnMessage;
        }

        /// <summary>
        /// Equals(object obj)
        /// </summary>
        [DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            // Equality rests on hash codes alone: any non-null object whose GetHashCode equals
            // identity compares equal.
            return obj != null && identity == obj.GetHashCode();
        }

        /// <summary>
        /// GetHashCode()
        /// </summary>
        [DebuggerStepThrough]
        public override int GetHashCode()
        {
            return identity;
        }

        /// <summary>
        /// GetRealObject(object proxyObject)
        /// </summary>
        public static object GetRealObject(object proxyObject)
        {
            // Only transparent proxies backed by this class are unwrapped. Plain objects and
            // proxies of other RealProxy types are returned as given.
            if (RemotingServices.IsTransparentProxy(proxyObject) && RemotingServices.GetRealProxy(proxyObject) is PeldevioRealProxyBase peldevioRealProxyBase)
            {
                MarshalByRefObject realObjectInternal = peldevioRealProxyBase.GetRealObjectInternal();
                if (realObjectInternal == null)
                {
                    throw new ObjectDisposedException("");
                }
                return realObjectInternal;
            }
            return proxyObject;
        }

        /// <summary>
        /// GetRealObjectInternal()
        /// </summary>
        protected abstract MarshalByRefObject GetRealObjectInternal();

        /// <summary>
        /// PeldevioRealProxyBase(MarshalByRefObject objectToProxy)
        /// </summary>
        protected PeldevioRealProxyBase(MarshalByRefObject objectToProxy)
            : base(objectToProxy.GetType())
        {
            // Only ProxiedObjectBase or RootComponent instances may be wrapped. A null argument
            // fails earlier, at objectToProxy.GetType() in the base call.
            if (!(objectToProxy is ProxiedObjectBase) && !(objectToProxy is Core.Component.Api.ComponentModel.RootComponent))
            {
                throw new ArgumentException("objectToProxy");
            }
            identity = objectToProxy.GetHashCode();
        }
    }
}
