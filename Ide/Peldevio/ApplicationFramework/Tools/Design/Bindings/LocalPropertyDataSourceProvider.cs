/*
 * Supplies binding data sources built from the alias definitions of the screen open in the active
 * designer, and raises DataSourceChanged when those aliases may have changed. It stays subscribed
 * to the designer event service for the whole life of the object. It keeps an AliasChanged handler
 * attached only to the alias configuration of the currently active designer, and moves that
 * handler on every designer switch. Dispose detaches both subscriptions.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using Core.Api.Service;
using Core.Component.Api.Design;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.Screen.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Tools.Design.Bindings
{
    internal class LocalPropertyDataSourceProvider : IDataSourceProvider, IDisposable
    {
        private readonly IDesignerEventService designerEventService;

        public LocalPropertyDataSourceProvider()
        {
            designerEventService = ServiceContainerCF.GetService<IDesignerEventService>();

            designerEventService.ActiveDesignerChanged += DesignerEventServiceActiveDesignerChanged;
            // Hooks the designer already active at construction, because ActiveDesignerChanged
            // reports only later switches.
            InitAliasChangedEvent(designerEventService.ActiveDesigner);
        }

        private void DesignerEventServiceActiveDesignerChanged(
            object sender,
            ActiveDesignerEventArgs activeDesignerEventArgs)
        {
            // Detaching from the old screen first stops its alias edits from raising
            // DataSourceChanged once it is no longer active.
            UnInitAliasChangedEvent(activeDesignerEventArgs.OldDesigner);
            InitAliasChangedEvent(activeDesignerEventArgs.NewDesigner);

            if (HasLocalBindingSourceDescriptionsChanged(
                    activeDesignerEventArgs.OldDesigner,
                    activeDesignerEventArgs.NewDesigner))
            {
                OnAliasChanged();
            }
        }

        public event EventHandler DataSourceChanged;

        public IDataSource ProvideDataSource(IDesignerHost designerHost)
        {
            // Designers that are not screen designers get null, so only screen roots offer local
            // property bindings.
            return IsScreenDesigner(designerHost) ? CreateDataSource(designerHost) : null;
        }

        /// <summary>
        /// These overloads always return null; only the designer-host overload builds a source.
        /// </summary>
        public IDataSource ProvideDataSource()
        {
            return null;
        }

        public IDataSource ProvideArrayDataSource()
        {
            return null;
        }

        /// <summary>
        /// Shared by designer switches and alias edits, so consumers see a single DataSourceChanged
        /// event for both.
        /// </summary>
        private void OnAliasChanged() => DataSourceChanged.Fire(this, EventArgs.Empty);

        private static bool IsScreenDesigner(IDesignerHost designerHost)
            => designerHost is IPeldevioDesignerHost peldevioDesignerHost && peldevioDesignerHost.RootDesigner is IScreenRootDesigner;

        /// <summary>
        /// Each alias definition becomes one LocalPropertyBindingSourceDescription keyed by its
        /// name.
        /// </summary>
        private static IDataSource CreateDataSource(IDesignerHost octopusDesignerHost) => new LocalPropertyDataSource(TryGetAliasConfiguration(octopusDesignerHost).Definitions.Select(
                definition => new LocalPropertyBindingSourceDescription(definition.Name)));

        /// <summary>
        /// Example: old null and new a screen gives true; two screens without aliases give false;
        /// either screen having aliases gives true, because the alias lists themselves are never
        /// compared.
        /// </summary>
        private static bool HasLocalBindingSourceDescriptionsChanged(IDesignerHost ofOldDesigner, IDesignerHost ofNewDesigner)
        {
            if ((ofOldDesigner == null) != (ofNewDesigner == null))
            {
                return true;
            }

            var hasLocalBindingSourceDescriptions = HasLocalBindingSourceDescriptions(ofOldDesigner);
            return HasLocalBindingSourceDescriptions(ofNewDesigner) || hasLocalBindingSourceDescriptions;
        }

        private static bool HasLocalBindingSourceDescriptions(IDesignerHost designerHost)
        {
            var hasLocalBindingSourceDescriptions = false;
            IAliasConfiguration aliasConfiguration = TryGetAliasConfiguration(designerHost);
            if (aliasConfiguration != null)
            {
                hasLocalBindingSourceDescriptions = aliasConfiguration.HasAliases();
            }

            return hasLocalBindingSourceDescriptions;
        }

        private void InitAliasChangedEvent(IDesignerHost designerHost)
        {
            IAliasConfiguration aliasConfiguration = TryGetAliasConfiguration(designerHost);
            if (aliasConfiguration != null)
            {
                aliasConfiguration.AliasChanged += AliasConfiguration_AliasChanged;
            }
        }

        private void UnInitAliasChangedEvent(IDesignerHost designerHost)
        {
            IAliasConfiguration aliasConfiguration = TryGetAliasConfiguration(designerHost);
            if (aliasConfiguration != null)
            {
                aliasConfiguration.AliasChanged -= AliasConfiguration_AliasChanged;
            }
        }

        /// <summary>
        /// Returns null for a null host or when the root component is not a Screen.
        /// </summary>
        private static IAliasConfiguration TryGetAliasConfiguration(IDesignerHost designerHost)
        {
            if (designerHost != null)
            {
                if (designerHost.RootComponent is Screen.ScreenDesign.Screen screenComponent
                    && screenComponent != null)
                {
                    return screenComponent.AliasConfiguration;
                }
            }

            return null;
        }

        /// <summary>
        /// Any alias edit on the active screen is passed on as DataSourceChanged.
        /// </summary>
        private void AliasConfiguration_AliasChanged(object sender, AliasChangedEventArgs args)
        {
            OnAliasChanged();
        }

        /// <summary>
        /// Explicit implementation; the protected virtual overload lets subclasses add their own
        /// cleanup.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                designerEventService.ActiveDesignerChanged -= DesignerEventServiceActiveDesignerChanged;
                // Only the active designer's configuration still holds the alias handler, so that
                // is the one detached here.
                UnInitAliasChangedEvent(designerEventService.ActiveDesigner);
            }
        }
    }
}
