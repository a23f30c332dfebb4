/*
 * Holds the two screen-ID system signals, one for the current screen and one for the new screen,
 * and connects them to the controllers during import. The public constructor gets the converter
 * manager from the service container and creates both signals with empty addresses.
 * CreateSystemTags works in two passes over the signals whose ShouldBeAddedInImport is true. The
 * first pass creates a system data item for each signal. The second pass finds each signal's item
 * by name and adds a matching OPC data item on the signal's controller. If the OPC item cannot be
 * added, a warning is logged and that system item is left unlinked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectInformation;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    public class SystemSignals
    {

        private readonly IConverterManager _converterManager;
        private SystemSignal _currentDisplayTag;
        private SystemSignal _newDisplayTag;

        public SystemSignal CurrentDisplayTag
        {
            get => _currentDisplayTag;
            set => _currentDisplayTag = value;
        }

        public SystemSignal NewDisplayTag
        {
            get => _newDisplayTag;
            set => _newDisplayTag = value;
        }

        /// <summary>
        /// The chained private constructor runs first and stores the manager, and only then are the
        /// two signals created.
        /// </summary>
        public SystemSignals()
            : this(Core.Api.Service.ServiceContainerCF.GetService<IConverterManager>())
        {

            CurrentDisplayTag = new SystemSignal(ScreenIDSystemTags.CurrentScreenIDTagInfo)
            {
                Address = @""
            };

            NewDisplayTag = new SystemSignal(ScreenIDSystemTags.NewScreenIDTagInfo)
            {
                Address = @""
            };
        }

        private SystemSignals(IConverterManager converterManager)
        {
            _converterManager = converterManager;
        }

        private IConverterManager ConverterManager
        {
            get { return _converterManager; }
        }

        /// <summary>
        /// A new array is built on each read from the current property values, so tags replaced
        /// through the setters are picked up.
        /// </summary>
        public IEnumerable<SystemSignal> Signals => new[]
        {
            CurrentDisplayTag,
            NewDisplayTag
        };

        /// <summary>
        /// The filter runs again on every enumeration, and CreateSystemTags enumerates it twice.
        /// </summary>
        private IEnumerable<SystemSignal> SignalsGoingToBeImported =>
            Signals.Where(s => s.ShouldBeAddedInImport);

        /// <summary>
        /// Both services are resolved from the container on each access and are not cached.
        /// </summary>
        private ISystemTagServiceIde systemTagService => Core.Api.Service.ServiceContainerCF.GetService<ISystemTagServiceIde>();
        private IOpcClientServiceIde opcClientService => Core.Api.Service.ServiceContainerCF.GetService<IOpcClientServiceIde>();

        public void CreateSystemTags()
        {
            // All system data items are created before any OPC item, so the second loop can look
            // each one up in this list.
            var systemDataItems = new List<ISystemDataItem>();

            foreach (var displayTag in SignalsGoingToBeImported)
            {
                var systemDataItem = systemTagService.CreateSystemDataItem(displayTag.CorrepsondingSystemTag);
                systemDataItems.Add(systemDataItem);
            }

            foreach (var displayTag in SignalsGoingToBeImported)
            {
                // The match compares the item's SystemTagInfoName with the signal tag's
                // DisplayName using ordinal, case-sensitive comparison. SingleOrDefault throws if
                // two items share that name.
                ISystemDataItem correspondingSystemDataItem = systemDataItems.SingleOrDefault(dataItem => dataItem.SystemTagInfoName.Equals(displayTag.CorrepsondingSystemTag.DisplayName, StringComparison.Ordinal));

                CreateDataItemInOpc(correspondingSystemDataItem, displayTag);
            }
        }

        private void CreateDataItemInOpc(ISystemDataItem correspondingSystemDataItem, SystemSignal importedDisplayTag)
        {
            // The signal's ControllerNumber selects the data source container that receives the
            // new OPC item.
            var dataSourceContainer = ConverterManager.ConverterRepository.ControllerIndexToControllers[importedDisplayTag.ControllerNumber];

            var dataItemAdded = opcClientService.AddNewDataItem((correspondingSystemDataItem).Name, importedDisplayTag.Address, dataSourceContainer) as IDataItem;

            // The result is null if AddNewDataItem returns null or returns something that is not
            // an IDataItem.
            if (dataItemAdded == null)
            {
                ConverterManager.ImportLogger.LogWarning(string.Format(Resources.Texts.TextsIde.ProblemsWithConnectingSystemTag, correspondingSystemDataItem.SystemTagInfoName, importedDisplayTag.Address, dataSourceContainer.Name));
                return;
            }

            // The new OPC item is attached to the DataItems of the system data item's first
            // element.
            correspondingSystemDataItem[0].DataItems.Add(dataItemAdded);
        }
    }
}
