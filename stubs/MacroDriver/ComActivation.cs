// Stand-in for COM activation (ole32 CoCreateInstance, then QueryInterface), which a system without COM lacks: creates the class of this assembly registered under a CLSID and hands it out as an object that casts to any interface whose methods the class has, calling them by name.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace ADPMacro
{
    public static class ComActivation
    {
        /// <summary>
        /// The HRESULT of a CLSID that no class is registered under.
        /// </summary>
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        /// <summary>
        /// Creates the class registered under the CLSID; throws a COMException when there is none.
        /// </summary>
        public static object CoCreateInstance(Guid clsid)
        {
            Type type = typeof(ComActivation).Assembly.GetTypes().FirstOrDefault(t => t.IsClass && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid);
            if (type == null)
            {
                throw new COMException("Class not registered", REGDB_E_CLASSNOTREG);
            }

            return new ComObject(Activator.CreateInstance(type)).GetTransparentProxy();
        }

        /// <summary>
        /// The object handed out: casts to an interface when the class has all its methods.
        /// </summary>
        private sealed class ComObject : RealProxy, IRemotingTypeInfo
        {
            private readonly object instance;

            public ComObject(object instance)
                : base(typeof(MarshalByRefObject))
            {
                this.instance = instance;
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return fromType.IsInterface && fromType.GetMethods().All(m => this.Find(m.Name, m.GetParameters().Select(p => p.ParameterType).ToArray()) != null);
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                MethodInfo method = this.Find(call.MethodName, (Type[])call.MethodSignature);
                if (method == null)
                {
                    return new ReturnMessage(new COMException("No such interface supported", unchecked((int)0x80004002)), call);
                }

                try
                {
                    return new ReturnMessage(method.Invoke(this.instance, call.Args), null, 0, call.LogicalCallContext, call);
                }
                catch (TargetInvocationException e)
                {
                    return new ReturnMessage(e.InnerException, call);
                }
            }

            private MethodInfo Find(string name, Type[] parameterTypes)
            {
                return this.instance.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance, null, parameterTypes, null);
            }
        }
    }
}
