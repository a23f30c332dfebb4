/*
 * Abstract base for tools that implements ITool explicitly and forwards RegisterServices, Init,
 * Run and Stop to protected abstract hooks of the same names. It records when Init has completed
 * and raises Initialized afterwards. The static helpers resolve services from ServiceContainerCF.
 * The registration helpers add services either to the shared container instance or, for lazy
 * factories, to the owner container.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;

namespace Core.Engine.Utilities
{
    public abstract class Tool : ITool
    {
        private EventHandler<ToolEventArgs> _initialized;
        private bool _isInitialized;
        private IServiceContainerCF _owner;

        #region ITool Members

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        event EventHandler<ToolEventArgs> ITool.Initialized
        {
            add { _initialized += value; }
            remove { _initialized -= value; }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        string ITool.Name
        {
            // The name is the runtime class's short name without its namespace, so a subclass
            // MyTool reports "MyTool".
            get { return GetType().Name; }
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        IServiceContainerCF ITool.Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        [DebuggerStepThrough]
        void ITool.RegisterServices()
        {
            RegisterServices();
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        void ITool.Init()
        {
            // The flag is set and the event raised only after the derived Init returns. If Init
            // throws, IsInitialized stays false and handlers are not notified. Handlers that run
            // therefore see IsInitialized as true.
            Init();
            _isInitialized = true;

            _initialized.Fire(this, new ToolEventArgs(this));
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        void ITool.Run()
        {
            Run();
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        void ITool.Stop()
        {
            Stop();
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        bool ITool.IsInitialized()
        {
            return _isInitialized;
        }

        #endregion

        protected abstract void RegisterServices();

        protected abstract void Init();

        protected abstract void Run();

        protected abstract void Stop();

        protected static T GetService<T>() where T : class
        {
            return ServiceContainerCF.GetService<T>();
        }

        protected static ILazy<T> GetServiceLazy<T>() where T : class
        {
            return ServiceContainerCF.GetServiceLazy<T>();
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        protected void RegisterService<T>(T service)
        {
            // Registers in the shared singleton instance, not in Owner, and keys the service by
            // the type argument T rather than by the object's runtime type.
            ServiceContainerCF.Instance.AddService(typeof (T), service);
        }

        protected void RegisterServiceLazy<T>(ILazy<T> lazy) where T : class
        {
            // Wraps the lazy in a delegate so its Value is not read until the container invokes
            // the factory.
            RegisterServiceLazy(() => lazy.Value);
        }

        protected void RegisterServiceLazy<T>(Func<T> func) where T : class
        {
            IServiceContainerCF serviceContainer = ((ITool) this).Owner;
            // Without an owner, the registration is skipped without any error.
            if (serviceContainer == null) return;

            serviceContainer
                .AddService(typeof (T), (owner, type) => func());
        }
    }
}
