/*
 * Supplies tag binding sources to the designer and tells it when they go stale. GetDataSource
 * reads all tags from the OPC client's global controller, keeps those the protection service marks
 * visible, flattens their hierarchy into binding source descriptions and wraps them in a
 * DataItemDataSource. Tag add, delete, rename and structure events raise DataSourceChanged through
 * a one-second throttler. Changes between BeginDataUpdate and EndDataUpdate are suppressed and
 * replaced by a single notification at the end. Handlers are attached in the constructor and
 * detached only by Dispose.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Bindings
{
    internal partial class TagDataSourceProvider : IDataSourceProvider, IDisposable
    {
        readonly ILazy<IProtectableItemServiceIde> protectionService;
        readonly ITagChangedNotificationServiceCF tagChangedNotificationService;
        /// <summary>
        /// The lambda reads the DataSourceChanged delegate each time it runs, so handlers added
        /// after construction are still reached.
        /// </summary>
        readonly EventThrottler throttler;
        readonly IOpcClientServiceIde opcClientService;
        
        /// <summary>
        /// True between BeginDataUpdate and EndDataUpdate; tag events arriving in that window are
        /// dropped.
        /// </summary>
        bool shouldIgnoreChanges;

        public TagDataSourceProvider()
            : this(ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>())
        {
        }

        public TagDataSourceProvider(ILazy<IProtectableItemServiceIde> protectionService)
        {
            Assert.IsNotNull(protectionService, "protectionService");

            this.protectionService = protectionService;
            // May be null; attach and detach both check it before touching the tag events.
            tagChangedNotificationService = ServiceContainerCF.GetService<ITagChangedNotificationServiceCF>();
            throttler = new EventThrottler(() => DataSourceChanged, TimeSpan.FromSeconds(1));
            opcClientService = ServiceContainerCF.GetService<IOpcClientServiceIde>();

            // Subscribing here means the service events keep this instance reachable until Dispose
            // detaches them.
            AttachEventHandlersToOpcClientService();
        }

        public event EventHandler DataSourceChanged;

        /// <summary>
        /// The designer host is not used; every caller gets the same unfiltered tag source.
        /// </summary>
        public IDataSource ProvideDataSource(IDesignerHost host)
        {
            return ProvideDataSource();
        }

        public IDataSource ProvideDataSource()
        {
            return GetDataSource(TagsPredicate.Any);
        }

        public IDataSource ProvideArrayDataSource()
        {
            // Same as ProvideDataSource but restricted to tags the Array predicate matches.
            return GetDataSource(TagsPredicate.Array);
        }

        void FireDataSourceChanged()
        {
            throttler.Fire(this, EventArgs.Empty);
        }

        IDataSource GetDataSource(TagsPredicate predicate)
        {
            // With no OPC client service or no global controller yet, an empty source is returned
            // instead of failing.
            var globalController = ((IOpcClientServiceCF)this.opcClientService)?.GlobalController;

            if (globalController == null)
            {
                return new DataItemDataSource(Enumerable.Empty<BindingSourceDescription>());
            }

            var tags = ((IOpcClientServiceCF)this.opcClientService).GlobalController
                                                            .GetAllTags<ITag>(predicate)
                                                            .Where(MustBeVisible)
                                                            .ToArray();

            var tagTraverser = ServiceContainerCF.GetService<ITagTraverserIde>();

            // Structured tags are named by their type reference and others by their own name, each
            // prefixed with its parent's name and a slash; parent "Motor" and tag "Speed" give
            // "Motor/Speed".
            var characteristicDescriptions = tagTraverser.FlattenHierarchy<BindingSourceDescription>(tags, (tag, typeReference, structuredTag, hierarchyDescription) =>
            {
                var name = structuredTag.IsStructured ? typeReference.Name : structuredTag.Name;
                var fullName = hierarchyDescription == null ? name : hierarchyDescription.Name + '/' + name;

                return structuredTag.IsStructured
                    ? new StructuredBindingSourceDescription(fullName) as BindingSourceDescription
                    : DataItemBindingSourceDescription.Create(fullName, null);
            });

            return new DataItemDataSource(characteristicDescriptions);
        }

        bool MustBeVisible(ITag item)
        {
            return this.protectionService.Value.IsVisible(item as IProtectableItem);
        }

        void AttachEventHandlersToOpcClientService()
        {
            this.opcClientService.BeginDataUpdate += OnBeginDataUpdate;

            if (tagChangedNotificationService != null)
            {
                tagChangedNotificationService.TagAdded += OnTagChanged;
                tagChangedNotificationService.TagDeleted += OnTagChanged;
                tagChangedNotificationService.TagPropertyChanged += OnTagPropertyChanged;
                tagChangedNotificationService.StructuredTagsChanged += OnTagsChanged;
            }

            this.opcClientService.EndDataUpdate += OnEndDataUpdate;
        }

        void DetachEventHandlersFromOpcClientService()
        {
            this.opcClientService.BeginDataUpdate -= OnBeginDataUpdate;

            if (this.tagChangedNotificationService != null)
            {
                this.tagChangedNotificationService.TagAdded -= OnTagChanged;
                this.tagChangedNotificationService.TagDeleted -= OnTagChanged;
                this.tagChangedNotificationService.TagPropertyChanged -= OnTagPropertyChanged;
                this.tagChangedNotificationService.StructuredTagsChanged -= OnTagsChanged;
            }

            this.opcClientService.EndDataUpdate -= OnEndDataUpdate;
        }

        void OnBeginDataUpdate(object sender, EventArgs e)
        {
            shouldIgnoreChanges = true;
        }

        void OnEndDataUpdate(object sender, EventArgs e)
        {
            shouldIgnoreChanges = false;
            // Fires once for the whole update, whether or not any tag event was suppressed during
            // it.
            FireDataSourceChanged();
        }

        void OnTagsChanged(object sender, EventArgs e)
        {
            if (!shouldIgnoreChanges)
            {
                FireDataSourceChanged();
            }
        }

        void OnTagChanged(object sender, TagChangedEventArgs e)
        {
            if (!shouldIgnoreChanges)
            {
                FireDataSourceChanged();
            }
        }

        void OnTagPropertyChanged(object sender, TagPropertyChangedEventArgs e)
        {
            if (shouldIgnoreChanges)
            {
                return;
            }

            var nameProperty = nameof(ITag.Name);
            var structureProperty = nameof(ITag.IsStructured);

            // Only Name and IsStructured feed the names and description types built in
            // GetDataSource, so other property changes leave the source current.
            if (!(e.PropertyName == nameProperty || e.PropertyName == structureProperty))
            {
                return;
            }

            FireDataSourceChanged();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Handlers are only detached on an explicit dispose, not on a finalizer path.
            if (!disposing)
            {
                return;
            }

            DetachEventHandlersFromOpcClientService();
            throttler.Dispose();
        }

        /// <summary>
        /// Explicit implementation: callers must hold the provider as IDisposable to dispose it.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
    }
}
