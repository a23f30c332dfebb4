/*
 * Tool that registers itself as the designer hosting service and adds a designer persistence
 * service. It builds designer documents on request. CreateDesignerDocument gathers its
 * collaborators from the service container and sets up a multi-language CodeDOM serialization
 * provider. It adds element, component, container and event-binding services to each new host. It
 * also subscribes to the host's transaction close, so every committed designer transaction raises
 * an object-changed notification.
 */
using System;
using System.CodeDom;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using Core.Api.DI;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Core.Component.Engine.Design;
using IDesignerDocument = Core.Component.Engine.Design.IDesignerDocument;
using INameCreationService = System.ComponentModel.Design.Serialization.INameCreationService;

using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;

namespace Peldevio.ApplicationFramework.Tools.Design
{
	[PeldevioTool]
	public sealed class DesignerHostTool : ToolBaseIde, IDesignerHostingService
	{
		private readonly ILazy<IObjectNotificationService> objectNotificationService;

		/// <summary>
		/// The default constructor resolves the notification service lazily from the container. The
		/// second constructor lets a caller inject it.
		/// </summary>
		public DesignerHostTool() : this(ServiceContainerCF.GetServiceLazy<IObjectNotificationService>())
		{
		}

		public DesignerHostTool(ILazy<IObjectNotificationService> objectNotificationService)
		{
            Assert.IsNotNull(objectNotificationService, "objectNotificationService");
            this.objectNotificationService = objectNotificationService;
            Name = "DesignerHostTool";
        }

		protected override void RegisterServices()
		{
			base.RegisterServices();
            RegisterService(typeof(IDesignerHostingService));
            RegisterService<IDesignerPersistenceService>(new DesignerPersistenceService());
		}

		public IDesignerDocument CreateDesignerDocument()
		{
			// The persistence service is fetched right away. Name creation and the reference
			// provider stay lazy, and selection is a factory, so they are resolved only when the
			// document asks for them.
			var designerPersistenceService = ServiceContainerCF.GetService<IDesignerPersistenceService>();
			var nameCreationService = ServiceContainerCF.GetServiceLazy<INameCreationService>();
			// Each call of this factory creates a new selection service from the global one rather
			// than sharing one instance.
			Func<ISelectionService> selectionService = () => ServiceContainerCF.GetService<IGlobalSelectionService>().CreateSelectionService();

			var referenceProvider = new LazyWrapper<IReferenceProvider>(() => new GlobalReferenceToReferenceAdapter(ServiceContainerCF.GetService<IGlobalReferenceService>()));

			// Localizable properties are serialized as direct property assignments rather than
			// resource lookups.
			var designerSerializationProviders = new IDesignerSerializationProvider[]
			{
				new CodeDomMultiLanguageProvider(CodeDomLocalizationModel.PropertyAssignment)
			};
            var retValue = new DesignerDocument(designerPersistenceService, nameCreationService, selectionService, referenceProvider, designerSerializationProviders);

            // These services are built around the new document's own designer host, so each
            // document gets its own set.
            retValue.DesignerHost.AddService<IElementAdapterService>(new ElementAdapterService(retValue.DesignerHost));
            retValue.DesignerHost.AddService<IComponentAdapterService>(new ComponentAdapterService(retValue.DesignerHost));
            retValue.DesignerHost.AddService<IComponentContainerService>(new ComponentContainerService(retValue.DesignerHost));
            retValue.DesignerHost.TransactionClosed += ManageTransactionClosed;
            retValue.DesignerHost.AddService<IEventBindingService>(new SampleEventBindingService(retValue.DesignerHost));

			return retValue;
		}

		private void ManageTransactionClosed(object sender, DesignerTransactionCloseEventArgs e)
		{
			// Rolled-back transactions are ignored. Only a committed one sends a notification,
			// always with false.
			if (e.TransactionCommitted)
			{
                objectNotificationService.Value.NotifyObjectChanged(false);
            }
		}
    }
}
