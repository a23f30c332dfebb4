/*
 * Converts imported recipe items into data connection strings by resolving each item to a global
 * data item name. GetDataConnectionString first builds a tag name from the item's address, then
 * reuses a matching default global data item or creates a new one. For an item on a non-local
 * controller, the new global item also gets a controller data tag that carries the raw address.
 * Poll groups are copied once at construction, and each item's PollGroup number is used as an
 * index into that copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.Extensions.System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.Models;
using Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters.RecipeArrays;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Api.Utilities;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    public class IxDesignerRecipeConverter : ImportRecipeConverterBase
    {
        /// <summary>
        /// When set, leading-underscore handling changes and tag names get the controller name as a
        /// prefix.
        /// </summary>
        private readonly bool _OPCGtEnabled;
        private readonly ILazy<INameCreationService> _nameCreationService;
        /// <summary>
        /// Snapshot of the global controller's poll groups, indexed by RecipeFileData.PollGroup
        /// when creating and matching tags.
        /// </summary>
        private readonly List<IPollGroup> _pollGroups;
        private readonly ILazy<IRecipeArrayConverterHelper> _recipeArrayConverterHelperLazy;
        private readonly ILazy<IOpcClientServiceIde> _opcClientService;

        /// <summary>
        /// Takes the services from the service container, as the base converter does.
        /// </summary>
        internal IxDesignerRecipeConverter(bool OPCGtEnabled)
            : this(OPCGtEnabled,
                new LazyWrapper<IRecipeFileDataCreator>(() => new RecipeFileDataCreator()),
                ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                ServiceContainerCF.GetServiceLazy<INameCreationService>(),
                new LazyWrapper<IRecipeArrayConverterHelper>(() => new IxDesignerRecipeArrayConverterHelper()))
        {
        }
        
        internal IxDesignerRecipeConverter(bool OPCGtEnabled, 
            ILazy<IRecipeFileDataCreator> recipeFileLoaderLazy, 
            ILazy<IOpcClientServiceIde> opcClientServiceLazy, 
            ILazy<INameCreationService> nameCreationService,
            ILazy<IRecipeArrayConverterHelper> recipeArrayConverterHelperLazy)
            : base(recipeFileLoaderLazy)
        {
            _OPCGtEnabled = OPCGtEnabled;
            _opcClientService = opcClientServiceLazy;
            _nameCreationService = nameCreationService;            
            
            // Reading Value here resolves the OPC client service during construction, so the
            // service must already be available when the converter is created.
            _pollGroups = _opcClientService.Value.GlobalController.PollGroups.ToList();            
            _recipeArrayConverterHelperLazy = recipeArrayConverterHelperLazy;
        }

        protected override ILazy<IRecipeArrayConverterHelper> RecipeArrayConverterHelper => _recipeArrayConverterHelperLazy;

        protected override bool CheckLocalControllerNumber(int controllerNumber)
        {
            // Controller numbers are 1-based, so with 3 controllers the number 3 passes and 4
            // fails.
            return _opcClientService.Value.Controllers.Count() >= controllerNumber;
        }

        protected override string GetDataConnectionString(RecipeFileData recipeFileData)
        {
            // The converted name is only used for local matching and naming, while remote matching
            // and address validation use the raw TagAddress.
            string tagAddress = GetTagAddress(recipeFileData);
            return GetAppendTagAddress(recipeFileData, tagAddress);
        }

        private string GetTagAddress(RecipeFileData fileData)
        {           
			string address = fileData.TagAddress;
            // A null or empty address is returned unchanged, with no prefix or suffix.
            if (string.IsNullOrEmpty(address)) return address;
            bool isValidTagName = _nameCreationService.Value.IsValidCharacter(address[0], 0);
            // A temporary underscore is added before cleaning when the first character is not
            // allowed. For "1abc" this gives "_1abc".
            if (!isValidTagName) address = "_" + address;
            address = RemoveIllegalChar(address);
            // With OPCGt enabled, the added underscore is removed again and the controller name
            // becomes the prefix. For example, "1abc" on controller "PLC1" becomes "PLC1_1abc".
            if (!isValidTagName && _OPCGtEnabled) address = address.Substring(1);
            if (_OPCGtEnabled) address = fileData.ControllerName + "_" + address;
            
            if (fileData.ControllerNumber != DataSourceConstant.LocalControllerNumber)
            {
                // Only items on a non-local controller get the suffix, which keeps names from
                // different controllers apart.
                address += fileData.TagAddressSuffix;
            }
            return address;            
        }

        private string RemoveIllegalChar(string address)
        {
            string formattedAddress= RecipeConverterHelper.ConvertToUnicode(address);
            return NameCreationService.RemoveIllegalCharactersInName(formattedAddress);
        }

        private string CreateNewDataTag(string tagAddress, RecipeFileData recipeFileData)
        {
            // The global item is created with the given name and an empty address. A result that
            // is not an IGlobalDataItem skips every later step and yields an empty string.
            IGlobalDataItem createdDataItem = _opcClientService.Value.AddNewDataItem(tagAddress, string.Empty, _opcClientService.Value.GlobalController) as IGlobalDataItem;
            if (createdDataItem != null)
            {
                createdDataItem.DataType = recipeFileData.BeDataType;
                createdDataItem.PollGroup = _pollGroups[recipeFileData.PollGroup];
                // A fractional gain or offset turns the global type to real, so scaled values are
                // not cut to whole numbers.
                if (createdDataItem.Gain.IsFraction() || createdDataItem.Offset.IsFraction())
                {
                    createdDataItem.GlobalDataType = BEDATATYPE.beRealData;
                }

                if (recipeFileData.ControllerNumber != DataSourceConstant.LocalControllerNumber)
                {
                    UpdateCreatedDataTag(createdDataItem, recipeFileData);
                }
            }
            return createdDataItem?.FullName ?? string.Empty;
        }

        private void UpdateCreatedDataTag(IGlobalDataItem createdDataItem, RecipeFileData recipeFileData)
        {
            IDataSourceContainer selectedController = GetSelectedController(recipeFileData.ControllerNumber,
                _opcClientService.Value.Controllers);
            // Offset 0 and gain 1: a default tag, the only kind the import reuses.
            IDataItem dataTag =
                _opcClientService.Value.AddNewDataItem(string.Empty, recipeFileData.TagAddress, selectedController, false,
                    0, 1, recipeFileData.BeDataType, 1) as IDataItem;
            // If the controller tag cannot be created, the global item stays without a controller
            // link.
            if (dataTag == null) return;
            (bool IsUpdated, string ErrorMessage) result = RecipeArrayConverterHelper.Value.UpdateRecipeArrayTagAddress(recipeFileData, dataTag, selectedController);
            // An array address update that fails is logged, but the tag is still typed and
            // attached.
            if (!result.IsUpdated)
            {
                RecipeConverterResult.LogError(result.ErrorMessage);
            }
            try
            {
                dataTag.DataType = recipeFileData.BeDataType;
            }
            catch (ArgumentException e)
            {
                // The warning names the original address and the friendly type name, so the
                // failing recipe entry can be found.
                string originalAddress = recipeFileData.OriginalAddress ?? string.Empty;
                string dataTypeName = BEDATATYPENameConverter.DataTypeToFriendlyName(recipeFileData.BeDataType);
                RecipeConverterResult.LogWarning(string.Format(TextsIde.LogsImportRecipeConverterTextCreatingDataTagProblem, TextsIde.ProblemsWithCreatingDatatag, originalAddress, dataTypeName, e.Message));
            }
            if (recipeFileData.BeDataType == BEDATATYPE.beString)
            {
                dataTag.DataType = BEDATATYPE.beString;
                // A size that does not parse leaves size at 0, and that 0 becomes the global
                // item's size.
                short.TryParse(recipeFileData.OriginalRecipeSize, out short size);
                createdDataItem.Size = size;
            }
            // The controller tag is added to the global item's first slot, which FindTagAddress
            // later searches through DataItems for remote matches.
            createdDataItem[0].AddDataItem(dataTag);
        }

        private IDataSourceContainer GetSelectedController(int controllerNumber, IList<IDataSourceContainer> controllers)
        {
            // The local controller is the last entry in the list. Other numbers are 1-based, so
            // number 2 selects controllers[1].
            return controllerNumber == DataSourceConstant.LocalControllerNumber ?
                    controllers[controllers.Count - 1] :
                    controllers[controllerNumber - 1];
        }
        
        private string GetAppendTagAddress(RecipeFileData recipeFileData, string tagAddress)
        {
            GlobalController globalController = _opcClientService.Value.GlobalController as GlobalController;
            // Without a concrete GlobalController, the item gets no connection string at all.
            if (globalController == null) return string.Empty;

            List<IGlobalDataItem> GlobalDataItemList = globalController.GlobalDataItems.ToList();
            // An invalid raw address is logged as an error, but the lookup and creation still go
            // ahead.
            if (!GetSelectedController(recipeFileData.ControllerNumber,
                _opcClientService.Value.Controllers).ValidateAddress(recipeFileData.TagAddress))
            {
                RecipeConverterResult.LogError(string.Format(TextsIde.InvalidRecipeAddress,
                    tagAddress,
                    recipeFileData.RecipeItemName,
                    recipeFileData.TagAddress));
            }
            string foundTagAddress = FindTagAddress(GlobalDataItemList, recipeFileData, tagAddress);

            if (string.IsNullOrEmpty(foundTagAddress))
            {
                // A name that is taken by an item that could not be reused gets a unique variant,
                // so the new tag does not collide with it.
                string newDataTagName = GlobalDataItemList.Any(dataItem => dataItem.Name == tagAddress) ? RecipeConverterHelper.GetUniqueTagName(tagAddress, GlobalDataItemList) : tagAddress;
                foundTagAddress = CreateNewDataTag(newDataTagName, recipeFileData);
            }

            return foundTagAddress;
        }

        private string FindTagAddress(List<IGlobalDataItem> GlobalDataItemList, RecipeFileData recipeFileData, string tagAddress)
        {
            // A null result here makes the caller create a new tag.
            if (!GlobalDataItemList.Any())
            {
                return null;
            }

            // Array items are never reused, so each array item gets its own new tag.
            if (RecipeArrayConverterHelper.Value.IsArrayItem(recipeFileData))
            {
                return null;
            }

            // Only default tags that are not array items can be reused, so existing scaling or
            // expressions are never shared by accident.
            IList<IGlobalDataItem> filteredItems =
                GlobalDataItemList.Where(item => RecipeConverterHelper.IsDefaultTagDataItem(item.Offset, item.Gain, item.ReadExpression, item.WriteExpression) && !RecipeArrayConverterHelper.Value.IsArrayItem(item)).ToList();

            if (recipeFileData.ControllerNumber == DataSourceConstant.LocalControllerNumber)
            {
                // Local items are matched by the converted name, using a case-sensitive
                // comparison.
                IGlobalDataItem foundItem =
                    filteredItems.FirstOrDefault(item => item.Name.Equals(tagAddress));
                return foundItem?.FullName;
            }
            else
            {
                // Remote items match when one of their controller tags has the same controller and
                // raw address, and the global item has the same data type and poll group name.
                IGlobalDataItem foundItem =
                    filteredItems.FirstOrDefault(item => item.DataItems.Any(
                        dataItem => dataItem.ControllerName == recipeFileData.ControllerName &&
                        dataItem.DisplayName.Equals(recipeFileData.TagAddress) &&
                        item.DataType == recipeFileData.BeDataType &&
                        item.PollGroup.Name == _pollGroups[recipeFileData.PollGroup].Name));
                return foundItem?.FullName;
            }
        }
    }
}
