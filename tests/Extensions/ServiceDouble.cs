using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.Extensions
{
    /// <summary>
    /// Stands for a service of the panel or the host that a test plays: the calls it is given answer
    /// through their handlers (which may set the ref arguments), every other call answers a default.
    /// </summary>
    internal sealed class ServiceDouble<T> : RealProxy
    {
        private readonly Dictionary<string, Func<object[], object>> handlers = new Dictionary<string, Func<object[], object>>();

        public ServiceDouble()
            : base(typeof(T))
        {
        }

        public T Service => (T)GetTransparentProxy();

        public ServiceDouble<T> On(string methodName, Func<object[], object> handler)
        {
            handlers[methodName] = handler;
            return this;
        }

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var args = (object[])call.Args.Clone();
            object result = handlers.TryGetValue(call.MethodName, out var handler) ? handler(args) : null;
            var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            if (result == null && returnType.IsValueType && returnType != typeof(void))
            {
                result = Activator.CreateInstance(returnType);
            }

            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }
    }
}

namespace Tests.Extensions
{
    /// <summary>
    /// A tool that only registers the services a test plays.
    /// </summary>
    public abstract class ServiceDoubleTool : Core.Engine.Utilities.Tool
    {
        protected override void Init()
        {
        }

        protected override void Run()
        {
        }

        protected override void Stop()
        {
        }
    }
}
