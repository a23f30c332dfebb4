/*
 * Keeps the multi-language resource entries in step with the components on a design surface. On
 * construction it reads the designer host, binds every component in the container through a lazily
 * created property binder, deletes stored entries whose object name matches no component, and then
 * subscribes to component change notifications. After that, added components are bound, removed
 * components lose their resource items, and a rename of the root or of a bindable component passes
 * the old name on so stored keys are updated. Bindings are rebuilt when multi-language is
 * activated, and disposal unsubscribes the three handlers.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// MultiLanguage 控制項設計器服務，負責將控制項的屬性與語系資源進行繫結。
    /// </summary>
    public class MultiLanguageDesignerService : IMultiLanguageDesignerService, IDisposable
    {
        #region const & field

        /// <summary>
        /// OnComponentChanged compares the changed member's name with this value, so only edits to
        /// the Name property update resource keys.
        /// </summary>
        private const string name = "Name";
        private readonly IServiceProvider serviceProvider;
        private IDesignerHost designerHost;
        private IMultiLanguageServiceIde multiLanguageService;
        private MultiLanguagePropertyBinder bindHelper;
        private bool isDisposed;

        protected readonly Lazy<IEventBrokerService> m_EventBrokerService;

        #endregion

        #region constructor

        /// <summary>
        /// MultiLanguageDesignerService 的初始化函式
        /// </summary>
        /// <param name="serviceProvider">The service provider of the designer.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="serviceProvider"/> is <c>null</c>.</exception>
        public MultiLanguageDesignerService(IServiceProvider serviceProvider)
        {
            if (serviceProvider == null)
                throw new ArgumentNullException("serviceProvider");

            this.serviceProvider = serviceProvider;

            // Only the Lazy wrapper is created here, so the event broker is not resolved until its
            // Value is first read.
            this.m_EventBrokerService = this.GetServiceLazy<IEventBrokerService>();

            // Initialize runs before HookupEvents because the handlers read designerHost, which
            // Initialize assigns.
            this.Initialize();
            this.HookupEvents();
        }

        #endregion

        #region method

        protected virtual void Initialize()
        {
            this.designerHost = this.serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            this.SetupBindings();
        }

        protected virtual void HookupEvents()
        {
            var changeService = this.serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

            changeService.ComponentAdded += this.OnComponentAdded;
            changeService.ComponentRemoved += this.OnComponentRemoved;
            changeService.ComponentChanged += this.OnComponentChanged;
        }

        protected virtual void UnhookEvents()
        {
            var changeService = this.serviceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

            changeService.ComponentAdded -= this.OnComponentAdded;
            changeService.ComponentRemoved -= this.OnComponentRemoved;
            changeService.ComponentChanged -= this.OnComponentChanged;
        }

        /// <summary>
        /// The binder is created on first access and then reused, so every bind and key update goes
        /// through the same instance.
        /// </summary>
        protected MultiLanguagePropertyBinder MultiLanguagePropertyBinder => this.bindHelper ?? (this.bindHelper = new MultiLanguagePropertyBinder());

        protected IServiceProvider ServiceProvider => this.serviceProvider;

        /// <summary>
        /// The service is resolved from ServiceContainerCF on first access and then cached in the
        /// field.
        /// </summary>
        protected IMultiLanguageServiceIde MultiLanguageService => this.multiLanguageService ?? (this.multiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceIde>());

        protected void SetupBindings()
        {
            // 設定元件與語系資源
            this.CreateBindings();
            // 刪除不必要的語系資源
            this.RemoveUnnecessaryMutiLanguageResources();
        }

        private void RemoveUnnecessaryMutiLanguageResources()
        {
            // Resources are grouped under the root component's site name. For example, a root
            // named "Form1" is the designer name used for all of its object entries.
            var designerName = this.designerHost.RootComponent.Site.Name;
            var objectNames = this.MultiLanguageService.GetObjectNames(designerName);

            foreach (var each in objectNames)
            {
                // Any stored object name that has no component of the same name in the container
                // loses all of its resource items.
                if (!this.ResourcedObjectExist(each))
                {
                    this.MultiLanguageService.RemoveAllResourceItems(designerName, each);
                }
            }
        }

        protected virtual bool ResourcedObjectExist(string objectName)
        {
            // The container is looked up by component name, and a null result means no such
            // component exists.
            return (this.designerHost.Container.Components[objectName] != null);
        }

        protected virtual void CreateBindings()
        {
            foreach (IComponent each in this.designerHost.Container.Components)
            {
                this.MultiLanguagePropertyBinder.Bind(each);
            }
        }

        protected void RemoveResourceItems(string designerName, string objectName)
        {
            this.MultiLanguageService.RemoveAllResourceItems(designerName, objectName);
        }

        private void OnComponentAdded(object sender, ComponentEventArgs e)
        {
            // While the designer is loading, added components are not bound here.
            if (this.designerHost.Loading == true)
                return;

            this.MultiLanguagePropertyBinder.Bind(e.Component);
        }

        private void OnComponentRemoved(object sender, ComponentEventArgs e)
        {
            // Both names come from the removed component itself. Unlike the other handlers, this
            // one runs even while the designer is loading.
            string objectName = e.Component.GetVariableName();
            string designerName = e.Component.GetDesignerName();

            this.RemoveResourceItems(designerName, objectName);
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (this.designerHost.Loading == true)
                return;

            // Edits to any property other than Name, or events with no member, return early.
            if ((e.Member == null) || (e.Member.Name != MultiLanguageDesignerService.name))
                return;

            var component = e.Component as IBindableComponent;

            if (component == null)
                return;

            // Renaming the root changes the designer name that every component's entries are
            // stored under, so all bindable components are updated. Otherwise only the renamed
            // component is updated.
            if (e.Component == this.designerHost.RootComponent)
            {
                this.FixAllControlKeys(e.OldValue as string);
            }
            else
            {
                this.FixControlKey(component, e.OldValue as string);
            }
        }

        private void FixAllControlKeys(string oldDesignerName)
        {
            // DesignerName改變後前後綴名稱亦改變
            // 因此必須還原前後綴名
            foreach (IComponent item in this.designerHost.Container.Components)
            {
                var each = item as IBindableComponent;
                if (each == null)
                    continue;

                // The old designer name is passed as the second argument with an empty third
                // argument. FixControlKey uses the reverse arrangement to pass a single
                // component's old name.
                this.MultiLanguagePropertyBinder.UpdateResourceItems(each, oldDesignerName, string.Empty);
            }
        }

        private void FixControlKey(IBindableComponent component, string oldNodeNameOnDesigner)
        {
            this.MultiLanguagePropertyBinder.UpdateResourceItems(component, string.Empty, oldNodeNameOnDesigner);
        }

        protected T GetService<T>()
        {
            return (T)this.serviceProvider.GetService(typeof(T));
        }

        protected Lazy<T> GetServiceLazy<T>()
        {
            // The service is looked up on the first read of Value, not when the Lazy object is
            // created.
            return new Lazy<T>(() => this.serviceProvider.GetService<T>());
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call returns before unhooking again, because the explicit Dispose
            // sets isDisposed after the first call.
            if (this.isDisposed == true)
                return;

            this.UnhookEvents();
        }

        protected virtual void ActivateMultiLanguage()
        {
            this.SetupBindings();
        }

        #endregion

        #region IDisposable

        void IDisposable.Dispose()
        {
            // isDisposed is set only after Dispose(true) runs, so the unhook step inside it is not
            // skipped on the first call.
            this.Dispose(true);

            this.isDisposed = true;
        }

        #endregion

        #region IMultiLanguageDesignerService Members

        void IMultiLanguageDesignerService.ActivateMultiLanguage()
        {
            // An activation request from outside goes through the virtual method, so a subclass
            // override also applies here.
            this.ActivateMultiLanguage();
        }

        #endregion
    }
}
