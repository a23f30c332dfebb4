/*
 * Maps system tag names to the system data items held by the OPC global controller and pushes new
 * values to them. The map is built lazily on first lookup by grouping every system data item by
 * its SystemTagInfoName, so the controller must hold its tags by then. Run subscribes to
 * ControllersInitialized, and each time that event fires the service raises Ready. An update marks
 * the value Good and writes it to every matching item, logging and skipping any item that throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Core.Api.DataSource;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.SystemTag
{
    public class SystemTagServiceCF : ISystemTagServiceCF
    {
        #region Private Constants and Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(SystemTagServiceCF));
        /// <summary>
        /// Built once, so items added to the controller after the first lookup are not seen.
        /// </summary>
        private readonly Lazy<ReadOnlyDictionary<string, ISystemDataItem[]>> _systemDataItemLookUp;
        private readonly ILazy<IOpcClientServiceCF> _opcClientServiceCF;
        private EventHandler _ready;
        #endregion

        #region Constructor
        public SystemTagServiceCF() : this(ServiceContainerCF.GetServiceLazy<IOpcClientServiceCF>()) { }
        public SystemTagServiceCF(ILazy<IOpcClientServiceCF> opcClientServiceCF)
        {
            // For example, items whose SystemTagInfoName values are A, A and B become A mapped to
            // a two-element array and B mapped to a one-element array.
            _systemDataItemLookUp = new Lazy<ReadOnlyDictionary<string, ISystemDataItem[]>>(() => new ReadOnlyDictionary<string, ISystemDataItem[]>(OpcClientService.GlobalController.GetAllTags<ISystemDataItem>(TagsPredicate.SystemTags).GroupBy(x => x.SystemTagInfoName).ToDictionary(x => x.Key, x => x.ToArray())));
            _opcClientServiceCF = opcClientServiceCF;
        }
        #endregion

        #region ISystemTagServiceCF

        /// <summary>
        /// Interface subscribers are passed to the protected virtual event, so a subclass override
        /// also governs them.
        /// </summary>
        event EventHandler ISystemTagServiceCF.Ready
        {
            add { Ready += value; }
            remove { Ready -= value; }
        }

        /// <summary>
        /// Start the System Tag Service
        /// </summary>
        protected virtual void Run()
        {
            // Calling Run twice subscribes twice, which raises Ready twice per controller
            // initialization.
            OpcClientService.ControllersInitialized += OnOpcClientServiceControllersInitialized;
        }

        protected virtual event EventHandler Ready
        {
            add { _ready += value; }
            remove { _ready -= value; }
        }

        protected IOpcClientServiceCF OpcClientService
        {
            get { return _opcClientServiceCF.Value; }
        }


        protected virtual void UpdateSystemTags(ISystemTagInfo systemTagInfo, Func<VariantValue> newValue, bool forceValueUpdate)
        {
            // Design mode throws before any other check, even when systemTagInfo is null.
            if (PeldevioDesignerProperties.IsInDesignMode)
                throw new InvalidOperationException("Service GetSystemDataItems is not available in design time");

            if (systemTagInfo == null)
                return;

            IEnumerable<ISystemDataItem> systemDataItems = GetSystemDataItems(systemTagInfo);

            // The factory is called only when at least one item matches, and only once; all items
            // receive that one result.
            if (systemDataItems != null && systemDataItems.Any())
            {
                VariantValue systemTagValue = newValue();
                // Quality is forced to Good, replacing whatever quality the factory supplied.
                systemTagValue.Quality = DataQuality.Good;
                foreach(ISystemDataItem systemDataItem in systemDataItems)
                {
                    // Catching per item keeps one failing item from stopping updates to the
                    // others.
                    try
                    {
                        systemDataItem.UpdateSystemValue(systemTagValue, forceValueUpdate);
                    }
                    catch (Exception exception)
                    {
                        log.Error(string.Format("Update system tag '{0}' failed. New Value: {1}", systemDataItem.FullName, systemTagValue), exception);
                    }
                }
            }
        }

        protected virtual IEnumerable<ISystemDataItem> GetSystemDataItems(ISystemTagInfo systemTagInfo)
        {
            ISystemDataItem[] systemDataItems;
            // The first call builds the lazy map. Unknown names give null rather than an empty
            // sequence, and systemTagInfo must be non-null.
            if (_systemDataItemLookUp.Value.TryGetValue(systemTagInfo.Name, out systemDataItems))
                return systemDataItems;

            return null;
        }

       void ISystemTagServiceCF.UpdateSystemTags(ISystemTagInfo systemTagInfo,  Func<VariantValue> newValue, bool forceValueUpdate)
       {
           UpdateSystemTags(systemTagInfo, newValue, forceValueUpdate);
       }

        void ISystemTagServiceCF.UpdateSystemTags(ISystemTagInfo systemTagInfo,  VariantValue newValue, bool forceValueUpdate)
        {
            // Wraps the fixed value in a factory so both overloads share one update path.
            this.UpdateSystemTags(systemTagInfo, () => newValue, forceValueUpdate);
        }

        IEnumerable<ISystemDataItem> ISystemTagServiceCF.GetSystemDataItems(ISystemTagInfo systemTagInfo)
        {
            return GetSystemDataItems(systemTagInfo);
        }

        void ISystemTagServiceCF.Run()
        {
            Run();
        }
        #endregion

        #region Event-Handler

        private void OnOpcClientServiceControllersInitialized(object sender, EventArgs args)
        {
            OnReady();
        }

        private void OnReady()
        {
            if (_ready != null)
                _ready(this, EventArgs.Empty);
        }
        #endregion
    }
}
