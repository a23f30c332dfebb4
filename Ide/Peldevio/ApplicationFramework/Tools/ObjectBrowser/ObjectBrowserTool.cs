/*
 * Registers the object browser as a tool window that depends on the project manager tool. Init
 * creates the window, whose content is built on demand by the object browser service. The tool
 * keeps that service in step with the IScreenDesignerView of the active designer, both when the
 * active designer changes and when the window opens. Stop removes the designer-change
 * subscription.
 */
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using IWindow = Peldevio.ApplicationFramework.Interfaces.WindowManagement.IWindow;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.ObjectBrowser
{
    [Export(typeof(ITool))]
    [DependentUpon(typeof(ProjectManager.ProjectManager))]
    public class ObjectBrowserTool : ToolBaseIde
    {
        #region Fields
        /// <summary>
        /// Resolved lazily by the ObjectBrowserService property; a null result is looked up again
        /// on the next access.
        /// </summary>
        private IObjectBrowserService _objectBrowserService;

        private IWindow window;
        #endregion

        #region Protected Methods

        protected override void Init()
        {
            // Name is set before base.Init and is also passed as the window's name.
            Name = ID;
            base.Init();

            // The lambda defers creating the browser control until the window needs its content;
            // the control is built from the service registered in RegisterServices.
            window = GetService<IWindowServiceIde>().CreateToolWindow(() => ServiceContainerCF.GetService<IObjectBrowserService>().CreateObjectBrowserControl(),
                Name, TextsIde.ObjectBrowser, ID_SmallImage, true);

            IDesignerEventService designerEventService = ServiceContainerCF.GetService<IDesignerEventService>();
            designerEventService.ActiveDesignerChanged += DesignerService_designerChanged;

            window.Opened += OnWindow_Opened;

        }

        private IObjectBrowserService ObjectBrowserService
        {
            get
            {
                if (_objectBrowserService == null)
                {
                    _objectBrowserService = GetService<IObjectBrowserService>();
                }
                return _objectBrowserService;

            }
        }

        protected override void RegisterServices()
        {
            // Lazy registration means ObjectBrowserService is constructed only on the first
            // request for the service.
            RegisterServiceLazy<IObjectBrowserService>(() => new ObjectBrowserService(TextsIde.ObjectBrowser));
            base.RegisterServices();
        }

        protected override void Stop()
        {
            IDesignerEventService designerEventService = ServiceContainerCF.GetService<IDesignerEventService>();
            designerEventService.ActiveDesignerChanged -= DesignerService_designerChanged;
            base.Stop();

        }
        private void DesignerService_designerChanged(Object sender, ActiveDesignerEventArgs e)
        {
            IDesignerHost newDesigner = e.NewDesigner;
            Sync(newDesigner);

        }

        /// <summary>
        /// A null designer clears the browser. A designer without an IScreenDesignerView also
        /// passes null, because the as-cast yields null.
        /// </summary>
        private void Sync(IDesignerHost newDesigner)
        {
            if (newDesigner == null)
            {
                ObjectBrowserService.SyncWithDesignerView(null);
                return;
            }
            IScreenDesignerView screenDesignerView = newDesigner.GetService(typeof(IScreenDesignerView)) as IScreenDesignerView;


            ObjectBrowserService.SyncWithDesignerView(screenDesignerView);
        }

        private void OnWindow_Opened(Object sender, EventArgs e)
        {
            // Synchronizes with whichever designer is active at the moment the window opens.
            Sync(ServiceContainerCF.GetService<IDesignerEventService>().ActiveDesigner);
        }

        #endregion
    }
}
