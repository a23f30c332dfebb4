/*
 * Binds imported panel controls to data items and keeps the converter manager's shared DataItems
 * list of imported tags consistent. Tags are created from IO addresses and given valid, prefixed
 * and unique names. Each new tag is matched against existing entries by original name, controller,
 * offset, gain, expressions or data type, then either reused or appended. Several
 * ConverterRepository tables carry state across calls: tags set to STRING with their requested
 * data type, copies from GetDataItemCopy with their source names, and the default offset/gain tags
 * that read-only bindings use. Read-only bindings go through GetOffsetTagName, which can add such
 * a copy before binding; colour, brush and bevel calls forward to ConversionColorHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Controls.OpcClient.Bindings;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Tools.Report;
using Peldevio.ApplicationFramework.Tools.Design;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    /// <summary>
    /// Every repository lookup here runs over
    /// converterManager.Value.ControllerConverterManager.DataItems, so results depend on what
    /// earlier calls have added, renamed or removed there.
    /// </summary>
    internal class ConversionHelperService : IConversionHelperService
    {
        #region Constructor and Members

        /// <summary>
        /// Read only by ConvertToUnicode; while false, text passes through unchanged.
        /// </summary>
        public bool ConvertOemToUnicode { get; set; }

        /// <summary>
        /// Takes lazy handles from ServiceContainerCF, so no service is resolved until a method
        /// first reads its Value.
        /// </summary>
        public ConversionHelperService()
            : this(ServiceContainerCF.GetServiceLazy<IConverterApiService>(),
                ServiceContainerCF.GetServiceLazy<IInformationDesignerImportService>(),
                ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IConverterManager>(),
                ServiceContainerCF.GetServiceLazy<INameCreationHelperService>())
        {
        }

        /// <summary>
        /// Stores the lazy handles as given; nothing is resolved or checked for null here.
        /// </summary>
        private ConversionHelperService(ILazy<IConverterApiService> converterApiService,
            ILazy<IInformationDesignerImportService> informationDesignerImportService,
            ILazy<IOpcClientServiceIde> opcClientServiceIde, ILazy<IConverterManager> converterManager,
            ILazy<INameCreationHelperService> nameCreationHelperService)
        {
            this.nameCreationHelperService = nameCreationHelperService;
            this.converterApiService = converterApiService;
            this.informationDesignerImportService = informationDesignerImportService;
            opcClientService = opcClientServiceIde;
            this.converterManager = converterManager;
        }

        #endregion

        #region Properties and Indexers

        private readonly ILazy<IConverterApiService> converterApiService;
        private readonly ILazy<IOpcClientServiceIde> opcClientService;
        private readonly ILazy<IInformationDesignerImportService> informationDesignerImportService;
        /// <summary>
        /// Its ControllerConverterManager.DataItems is the tag list all lookups and additions work
        /// on; its ConverterRepository holds the side tables.
        /// </summary>
        private readonly ILazy<IConverterManager> converterManager;
        private readonly ILazy<INameCreationHelperService> nameCreationHelperService;

        #endregion

        #region Methods

        /// <summary>
        /// Compared only with a data item's ControllerNumber. It selects the ignore-syntax name in
        /// GetGlobalDataItemName, the prefix length 5 in GetGlobalPartDataItemNameLength and the
        /// local BOOL check in IsDigital.
        /// </summary>
        private const int existingDataTypeOffset = 8;

        /// <summary>
        /// Binds with no converter property and no value converter.
        /// </summary>
        public void SetDataItemBinding(string controlPropetyName, object controlObject, bool readOnly)
        {
            SetDataItemBinding(controlPropetyName, null, controlObject, readOnly);
        }

        public void SetDataItemBinding(string controlPropetyName, string converterPropertyName, object controlObject, bool readOnly)
        {
            SetDataItemBinding(controlPropetyName, converterPropertyName, controlObject, null, readOnly);
        }

        /// <summary>
        /// Returns without binding when the property name is empty or the control is null. A
        /// read-only binding first swaps the tag name for the one from GetOffsetTagName, which may
        /// add a default offset/gain copy to DataItems.
        /// </summary>
        public void SetDataItemBinding(string controlPropetyName, string converterPropertyName, object controlObject, object convertingObjectToPropertyName, bool readOnly)
        {
            if (string.IsNullOrEmpty(controlPropetyName) || controlObject == null)
            {
                return;
            }

            if (readOnly)
            {
                controlPropetyName = GetOffsetTagName(controlPropetyName);
            }

            var dataItemBindingSource = DataItemBindingSourceDescription.Create(controlPropetyName, null);
            var dataBindingTargetDescription = new BindingTargetDescription(controlObject,
                converterPropertyName.OrDefaultPropertyIfNull(controlObject));
            var dataBindingDescription = new BindingDescription(dataItemBindingSource, dataBindingTargetDescription);
            // The cast is explicit: null passes through, but a non-null object that is not an
            // IValueConverter throws InvalidCastException.
            DesignTimePropertyBinderFactory.GetPropertyBinder(controlObject).Bind(dataBindingDescription,
                (IValueConverter)convertingObjectToPropertyName, null);
        }

        /// <summary>
        /// An empty address yields an empty string and creates no tag. Otherwise the result is
        /// "CF:" followed by the repository name; for example, a tag stored as Pump_1 yields
        /// "CF:Pump_1".
        /// </summary>
        public string GetDataConnectionString(string ioAddress, string dataItemName, double offset = 0, double gain = 1)
        {
            if (string.IsNullOrEmpty(ioAddress))
            {
                return string.Empty;
            }

            var dataItemNew = converterApiService.Value.CreateDataItemFromIoAddress(ioAddress);
            dataItemNew.Offset = offset;
            dataItemNew.Gain = gain;

            // With no name, the tag is named from its address. An existing tag with the same
            // original name, controller, offset and gain is reused.
            if (string.IsNullOrEmpty(dataItemName))
            {
                dataItemName = GetTagName(dataItemNew);
            }
            else
            {
                dataItemNew.OriginalName = dataItemName;
                dataItemName = CreateValidTagName(dataItemName);
                // addCopy true makes GetExistingTagsByGainAndOffset match nothing, so dataItemNew
                // is always appended here. The returned Name carries the prefix from
                // GetGlobalDataItemName and may get a _n suffix if taken.
                dataItemName = AddTagNameToRepository(dataItemName, dataItemNew, true).Name;
            }

            return "CF:" + dataItemName;
        }

        /// <summary>
        /// Creates a data item from the address, then reuses or registers it through the private
        /// GetTagName overload; an empty address returns an empty string without touching the
        /// repository.
        /// </summary>
        public string GetTagName(string ioAddress)
        {
            if (string.IsNullOrEmpty(ioAddress))
            {
                return string.Empty;
            }

            var dataItemNew = converterApiService.Value.CreateDataItemFromIoAddress(ioAddress);

            return GetTagName(dataItemNew);
        }

        /// <summary>
        /// OriginalName is matched case-sensitively and offset and gain by exact double equality.
        /// Tags with expressions and tags listed in TagsThatNeedsToBeUpdatedToStringType are
        /// skipped. A null tagName throws NullReferenceException.
        /// </summary>
        public IImportDataItemLight GetTagWithSameOffsetAndGain(string tagName, double offset, double gain)
        {
            return converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x =>
            tagName.Equals(x.OriginalName) &&
            x.Offset == offset &&
            x.Gain == gain &&
            x.ReadExpression == null &&
            x.WriteExpression == null &&
            !IsTagOffsetOrGainExpression(x));
        }

        /// <summary>
        /// Matches on Name, not OriginalName. IsCopiedTag rejects any item whose offset or gain
        /// differs from the defaults, so a match is only possible when offset and gain are the
        /// defaults.
        /// </summary>
        public IImportDataItemLight FindTagByNameWithSameOffsetAndGain(string tagName, double offset, double gain)
        {
            return converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x =>
                tagName.Equals(x.Name) &&
                x.Offset.Equals(offset) && x.Gain.Equals(gain) &&
                x.ReadExpression == null && x.WriteExpression == null &&
                !IsTagOffsetOrGainExpression(x) && !IsCopiedTag(x));
        }

        public IImportDataItemLight GetTagByName(string name)
        {
            // Case-insensitive; the first match in list order wins.
            return converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(dataItem => { return string.Compare(dataItem.Name, name, true) == 0; });
        }

        /// <summary>
        /// Returns null for an unknown name. A plain item is wrapped in ImportGlobalDataItem, and
        /// the wrapper takes its place. Because the wrapper is appended before the original is
        /// removed, the item moves to the end of DataItems.
        /// </summary>
        public IImportGlobalDataItem GetTagWithGlobalDataItemProperties(string name)
        {
            var dataItem = GetTagByName(name);
            if (dataItem != null)
            {
                var globalDataItem = dataItem as IImportGlobalDataItem;
                if (globalDataItem == null)
                {
                    globalDataItem = new ImportGlobalDataItem(dataItem);
                    converterManager.Value.ControllerConverterManager.DataItems.Add(globalDataItem);
                    converterManager.Value.ControllerConverterManager.DataItems.Remove(dataItem);
                }

                return globalDataItem;
            }
            return null;
        }

        /// <summary>
        /// Name must match exactly, and an item with that name must exist. The copy is not added to
        /// DataItems here (GetOffsetTagName does that). It is recorded with its source name in
        /// CopiedTagsThatNeedsToHaveDatatypeUpdated.
        /// </summary>
        public IImportDataItemLight GetDataItemCopy(string name)
        {
            var dataItem = converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x => x.Name == name);
            CopyDataItem(dataItem, out var dataItemCopy);
            converterManager.Value.ConverterRepository.CopiedTagsThatNeedsToHaveDatatypeUpdated.Add(dataItemCopy, dataItem.Name);
            return dataItemCopy;
        }

        /// <summary>
        /// Returns true when the name is already a value in HandledOffsetGainTagsNameList, which
        /// GetOffsetTagName fills.
        /// </summary>
        public bool FirstTimeTagHandled(string tagNameWithGain)
        {
            return converterManager.Value.ConverterRepository.HandledOffsetGainTagsNameList.Any(x => { return x.Value == tagNameWithGain; });
        }

        /// <summary>
        /// An unknown name (case-insensitive lookup) is used as an IO address for a new item, which
        /// AddTagToRepository may rename with a suffix. A known item only has both expressions
        /// overwritten in place, even with null.
        /// </summary>
        public void AddOrUpdateTagInRepositoryWithExpressions(string tagName, string readExpressions, string writeExpressions)
        {
            var dataItem = GetTagByName(tagName);

            if (dataItem == null)
            {
                dataItem = converterApiService.Value.CreateDataItemFromIoAddress(tagName);
                dataItem.ReadExpression = readExpressions;
                dataItem.WriteExpression = writeExpressions;
                AddTagToRepository(dataItem);
                return;
            }
            dataItem.ReadExpression = readExpressions;
            dataItem.WriteExpression = writeExpressions;
        }

        /// <summary>
        /// dataItem.Name is set to the prefixed name before the search, so the passed item is
        /// changed even when an existing tag is returned instead.
        /// </summary>
        public IImportDataItemLight AddTagNameToRepository(string tagName, IImportDataItemLight dataItem, bool addCopy = false)
        {
            var globalDataItemName = GetGlobalDataItemName(dataItem, tagName);
            dataItem.Name = globalDataItemName;

            // Only the first match is used; with addCopy true the list is empty, so dataItem is
            // always added.
            var existingTagWithSameSettings = GetExistingTagsByGainAndOffset(dataItem, addCopy).FirstOrDefault();

            if (existingTagWithSameSettings != null)
            {
                return existingTagWithSameSettings;
            }

            AddTagToRepository(dataItem);
            return dataItem;
        }

        /// <summary>
        /// Data types are compared through ConvertDataTypeToString, so every type without a case
        /// there counts as equal to STRING. CompareOrdinal treats two null expressions as equal.
        /// Any match also needs the same address and controller.
        /// </summary>
        public IReadOnlyCollection<IImportDataItemLight> GetExistingTagsByGainAndOffset(IImportDataItemLight dataItem, bool addCopy = false)
        {
            return converterManager.Value.ControllerConverterManager.DataItems.Where(x =>
               x.OriginalName.Equals(dataItem.OriginalName) &&
               x.Gain.Equals(dataItem.Gain) &&
               x.Offset.Equals(dataItem.Offset) &&
               string.CompareOrdinal(x.ReadExpression, dataItem.ReadExpression).Equals(0) &&
               string.CompareOrdinal(x.WriteExpression, dataItem.WriteExpression).Equals(0) &&
               ConvertDataTypeToString((BEDATATYPE)x.DataType).Equals(ConvertDataTypeToString((BEDATATYPE)dataItem.DataType)) &&
               x.Address.Equals(dataItem.Address) &&
               addCopy == false &&
               x.ControllerNumber == dataItem.ControllerNumber).ToList();
        }

        /// <summary>
        /// The clash check is case-sensitive, unlike GetTagByName. On a clash the passed item is
        /// renamed in place before being appended.
        /// </summary>
        public void AddTagToRepository(IImportDataItemLight dataItem)
        {
            var tagNameExists = converterManager.Value.ControllerConverterManager.DataItems.Any(x => { return dataItem.Name.Equals(x.Name); });

            if (tagNameExists)
            {
                dataItem.Name = CreateUniqueDataItemName(dataItem.Name);
            }

            converterManager.Value.ControllerConverterManager.DataItems.Add(dataItem);
        }

        /// <summary>
        /// Controller numbers other than existingDataTypeOffset put the controller number into the
        /// name using the include syntax. Controller existingDataTypeOffset uses the ignore syntax
        /// with the tag name alone.
        /// </summary>
        public string GetGlobalDataItemName(IImportDataItemLight dataItem, string tagName)
        {
            if (dataItem.ControllerNumber != existingDataTypeOffset)
            {
                return string.Format(string.Format(ConstantValues.ControllerAndTagAddressIncludeSyntax, dataItem.ControllerNumber, tagName));
            }
            return string.Format(ConstantValues.ControllerAndTagAddressIgnoreSyntax, tagName);
        }

        /// <summary>
        /// Produces the key GetExistingTagsByGainAndOffset compares; any value without a case, like
        /// an explicit STRING, yields "STRING".
        /// </summary>
        public string ConvertDataTypeToString(BEDATATYPE dataType)
        {
            switch (dataType)
            {
                case BEDATATYPE.BE_DATATYPE_BOOL:
                    {
                        return "BOOL";
                    }
                case BEDATATYPE.BE_DATATYPE_INT16:
                    {
                        return "INT16";
                    }
                case BEDATATYPE.BE_DATATYPE_UINT16:
                    {
                        return "UINT16";
                    }
                case BEDATATYPE.BE_DATATYPE_UINT32:
                    {
                        return "UINT32";
                    }
                case BEDATATYPE.BE_DATATYPE_DOUBLE:
                    {
                        return "DOUBLE";
                    }
                case BEDATATYPE.BE_DATATYPE_FLOAT:
                    {
                        return "FLOAT";
                    }
                case BEDATATYPE.BE_DATATYPE_STRING:
                    {
                        return "STRING";
                    }
                default:
                    {
                        return "STRING";
                    }
            }
        }

        public string GetDataItemNameWithoutGlobalPart(string name)
        {
            // Drops 5 characters when the first two characters of GlobalDataItemNo occur anywhere
            // in the name, otherwise 2. A shorter name throws ArgumentOutOfRangeException.
            var dataItemName = name.Contains(ConstantValues.GlobalDataItemNo.Substring(0, 2)) ? name.Substring(5) : name.Substring(2);
            return dataItemName;
        }

        /// <summary>
        /// Same 5 / 2 split as GetDataItemNameWithoutGlobalPart, chosen here by controller number
        /// instead of by the name's text.
        /// </summary>
        public int GetGlobalPartDataItemNameLength(IImportDataItemLight dataItem)
        {
            if (dataItem.ControllerNumber == existingDataTypeOffset)
            {
                return 5;
            }
            return 2;
        }

        /// <summary>
        /// Cuts at the last '#': "D100#2" gives "D100", "A#B#3" gives "A#B", "#5" gives "" and a
        /// string with no '#' is returned unchanged.
        /// </summary>
        public string RemovePollGroupCharactersFromTagAdress(string originalAddress)
        {
            var charPosition = originalAddress.LastIndexOf('#');
            if (charPosition == -1)
            {
                return originalAddress;
            }

            var newAddress = originalAddress.Substring(0, charPosition);
            return newAddress;
        }

        public bool TagNameExistsInRepository(string originalName, int controllerNumber, out IImportDataItemLight dataItem)
        {
            // OriginalName is compared case-insensitively; the controller number must be equal.
            dataItem = converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x => string.Compare(x.OriginalName, originalName, true) == 0 && x.ControllerNumber == controllerNumber);
            return dataItem != null;
        }

        /// <summary>
        /// Two passes. First, an item with the same original address, OriginalName equal to the new
        /// item's plus tagNameOffset (or any copied tag), equal data type and controller. For
        /// example, "Level" with "_O" looks for "Level_O". If none is found, a second pass drops
        /// the suffix and the data type check.
        /// </summary>
        public bool TagNameExistsInRepository(IImportDataItemLight dataItem, string originalAddress, string tagNameOffset, out IImportDataItemLight existingDataItem)
        {
            existingDataItem = converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x => DataItemHasAddress(x, dataItem, originalAddress, tagNameOffset));
            if (existingDataItem == null)
            {
                existingDataItem = converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x => DataItemHasDatatype(x, dataItem, originalAddress));
            }
            return existingDataItem != null;
        }

        /// <summary>
        /// Null or empty names are returned unchanged.
        /// </summary>
        public string CreateValidTagName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            // When the first character is invalid at position 0, "a" is prepended.
            // ConvertAndRemoveIllegalCharactersInName then sees that character in a later
            // position, and Substring(1) drops the first character of the converted name
            // afterwards.
            var firstCharacterInNameIsValid = nameCreationHelperService.Value.NameCreationService.IsValidCharacter(name[0], 0);

            if (!firstCharacterInNameIsValid)
            {
                name = "a" + name;
            }

            name = nameCreationHelperService.Value.ConvertAndRemoveIllegalCharactersInName(name);

            if (!firstCharacterInNameIsValid)
            {
                name = name.Substring(1);
            }

            return name;
        }

        /// <summary>
        /// The copy is built fresh from the same address with a unique, valid name. Offset, Gain
        /// and both expressions are not copied, so they keep whatever CreateDataItemFromIoAddress
        /// sets. The copy is not added to DataItems.
        /// </summary>
        public void CopyDataItem(IImportDataItemLight dataItem, out IImportDataItemLight dataItemCopy)
        {
            dataItemCopy = converterApiService.Value.CreateDataItemFromIoAddress(dataItem.Address);
            dataItemCopy.Name = CreateValidTagName(CreateUniqueDataItemName(dataItem.Name));
            dataItemCopy.OriginalName = dataItem.OriginalName;
            dataItemCopy.DataType = dataItem.DataType;
            dataItemCopy.DataTypeNotDefined = dataItem.DataTypeNotDefined;
            dataItemCopy.OldDataType = dataItem.OldDataType;
            dataItemCopy.IndexRegister = dataItem.IndexRegister;
            dataItemCopy.PollGroup = dataItem.PollGroup;
            dataItemCopy.ControllerNumber = dataItem.ControllerNumber;
            dataItemCopy.Description = dataItem.Description;
        }

        public string RenameOrCreateCopyOfStringTag(string tagName, short datatype, bool shouldCreateCopy)
        {
            var existingTag = GetTagByName(tagName);

            if (existingTag == null)
            {
                // Unknown names (case-insensitive lookup) return an empty string and change
                // nothing.
                return string.Empty;
            }

            // A tag already registered under this name or a numbered copy of it ("Tag1_1", not
            // "Tag10") with the same data type is reused, not copied again. When a copy was
            // requested, the original is dropped from the list.
            var stringTagExists = converterManager.Value.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.FirstOrDefault(k => ConverterRepository.IsNameOrNumberedCopy(k.Key, tagName) && k.Value == datatype);
            // When nothing matches, FirstOrDefault yields a default pair whose Key is null, which
            // this check catches.
            if (!string.IsNullOrEmpty(stringTagExists.Key))
            {
                if (shouldCreateCopy)
                {
                    var dataItemToRemove = converterManager.Value.ControllerConverterManager.DataItems.First(x => x.Name.Equals(tagName));
                    converterManager.Value.ControllerConverterManager.DataItems.Remove(dataItemToRemove);
                }

                return stringTagExists.Key;
            }

            // Without a copy, the tag itself is renamed to a valid name and retyped to STRING.
            // With a copy, a new STRING item is added and the original keeps its type.
            IImportDataItemLight dataItem;
            if (!shouldCreateCopy)
            {
                dataItem = converterManager.Value.ControllerConverterManager.DataItems.First(x => x.Name.Equals(tagName));
                dataItem.Name = CreateValidTagName(dataItem.Name);
            }
            else
            {
                CopyDataItem(existingTag, out dataItem);
                AddTagToRepository(dataItem);
            }
            dataItem.DataType = ImportBeDataType.BE_DATATYPE_STRING;

            // Recording the name makes later calls reuse it. It also makes
            // IsTagOffsetOrGainExpression true for this tag, which keeps it out of the offset/gain
            // lookups.
            converterManager.Value.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType[dataItem.Name] = datatype;
            return dataItem.Name;
        }

        /// <summary>
        /// The first candidate suffix is the count of names containing tagName as a substring, then
        /// it counts up until no exact match remains. Example: with "Pump" and "Pump_1" present,
        /// the count is 2, giving "Pump_2"; if that is taken, "Pump_3" follows. Unrelated names
        /// like "PumpA" also raise the count.
        /// </summary>
        private string CreateUniqueDataItemName(string tagName)
        {
            var name = tagName;
            var suffix = 1;
            var items = converterManager.Value.ControllerConverterManager.DataItems.FindAll(x => x.Name.Contains(tagName));

            name = $"{tagName}_{items.Count}";

            while (converterManager.Value.ControllerConverterManager.DataItems.Any(x => x.Name.Equals(name)))
            {
                name = $"{tagName}_{items.Count + suffix}";
                suffix++;
            }

            return name;
        }

        /// <summary>
        /// True when the item's Name is, exactly, a key in TagsThatNeedsToBeUpdatedToStringType.
        /// </summary>
        private bool IsTagOffsetOrGainExpression(IImportDataItemLight dataItem)
        {
            return converterManager.Value.ConverterRepository.TagsThatNeedsToBeUpdatedToStringType.Keys.Any(x => x.Equals(dataItem.Name));
        }

        private string GetTagName(IImportDataItemLight dataItem)
        {
            // Names derived from an address are passed with addCopy true, so a new entry is always
            // added unless the original name already exists for this controller with the same
            // offset and gain.
            var tagName = CreateValidTagName(dataItem.Address);

            // OriginalName is compared case-insensitively; controller, offset and gain must be
            // equal.
            var tagFound = converterManager.Value.ControllerConverterManager.DataItems.FirstOrDefault(x => string.Compare(x.OriginalName, dataItem.OriginalName, true) == 0 && x.ControllerNumber == dataItem.ControllerNumber && x.Offset.Equals(dataItem.Offset) && x.Gain.Equals(dataItem.Gain));
            if (tagFound != null)
            {
                return tagFound.Name;
            }

            AddTagNameToRepository(tagName, dataItem, true);
            // AddTagNameToRepository has prefixed and possibly suffixed the name, so it is read
            // back from the item.
            return dataItem.Name;
        }

        /// <summary>
        /// Unknown and digital tags keep the original name. Otherwise the binding is redirected to
        /// a tag with the same original name, default offset and gain, and no expressions, created
        /// as a copy if none exists. The result is prefixed with GlobalDataItemNo.
        /// </summary>
        private string GetOffsetTagName(string originalTagName)
        {
            // A name containing GlobalDataItemNo loses its first 5 characters before lookup, the
            // same length GetGlobalPartDataItemNameLength gives for controller
            // existingDataTypeOffset.
            var tagName = originalTagName.Contains(ConstantValues.GlobalDataItemNo) ? originalTagName.Substring(5) : originalTagName;

            var existingTag = GetTagByName(tagName);
            if (existingTag == null || IsDigital(existingTag))
            {
                return originalTagName;
            }

            // When existingTag itself has default offset and gain and no expressions, it can be
            // the tag returned here.
            var existingOffsetGainTag = GetTagWithSameOffsetAndGain(existingTag.OriginalName, Tools.OpcClient.DataItemBase.DefaultOffset, Tools.OpcClient.DataItemBase.DefaultGain);
            var existingOffsetGainTagName = existingOffsetGainTag?.Name;

            if (string.IsNullOrEmpty(existingOffsetGainTagName))
            {
                existingOffsetGainTag = GetDataItemCopy(existingTag.Name);
                AddTagToRepository(existingOffsetGainTag);
            }

            // Each item is added once, keyed by the item itself and valued by its name;
            // FirstTimeTagHandled later searches these values.
            if (!converterManager.Value.ConverterRepository.HandledOffsetGainTagsNameList.Any(x => x.Key.Equals(existingOffsetGainTag)))
            {
                converterManager.Value.ConverterRepository.HandledOffsetGainTagsNameList.Add(existingOffsetGainTag, existingOffsetGainTag.Name);
            }

            return ConstantValues.GlobalDataItemNo + existingOffsetGainTag.Name;
        }

        /// <summary>
        /// Null returns false. Controller existingDataTypeOffset checks the stored DataType. Other
        /// controllers ask the OPC client service to add a data item for the address in that
        /// controller's container. BOOL or an undefined data type counts as digital; any other
        /// type, or no IDataItem, does not.
        /// </summary>
        public bool IsDigital(IImportDataItemLight dataItem)
        {
            if (dataItem == null)
            {
                return false;
            }

            if (dataItem.ControllerNumber == existingDataTypeOffset)
            {
                return dataItem.DataType == ImportBeDataType.BE_DATATYPE_BOOL;
            }

            var dataSourceContainer = GetDataSourceContainer(dataItem.ControllerNumber);
            // The service must also implement IOpcClientServiceCF, or the cast throws
            // InvalidCastException.
            var newDataItem = ((IOpcClientServiceCF)opcClientService.Value).AddNewDataItem(string.Empty, dataItem.Address, dataSourceContainer) as IDataItem;
            if (newDataItem == null || newDataItem.DataType != BEDATATYPE.BE_DATATYPE_BOOL)
            {
                if (newDataItem == null)
                {
                    return false;
                }
                return newDataItem.DataType == BEDATATYPE.BE_DATATYPE_DATA_TYPE_NOT_DEFINED;
            }

            return true;
        }

        private IDataSourceContainer GetDataSourceContainer(int controllerNumber)
        {
            return converterManager.Value.ConverterRepository.ControllerIndexToControllers[controllerNumber];
        }

        /// <summary>
        /// Parsing uses the current culture. BE_DATATYPE_DBL converts to the local decimal form and
        /// then parses as float. INT16 accepts "-5", and UINT16 rejects "70000", which is above
        /// 65535. BOOL accepts only values that parse as byte 0 or 1. STRING accepts anything, and
        /// any other type returns false.
        /// </summary>
        public bool CheckDataType(BEDATATYPE dataType, string value)
        {
            if (dataType == BEDATATYPE.BE_DATATYPE_DBL)
            {
                value = NumberStringConverter.ConvertToLocalDecimalString(value);
                return float.TryParse(value, out _);
            }
            if (dataType == BEDATATYPE.BE_DATATYPE_UINT16)
            {
                return ushort.TryParse(value, out _);
            }
            if (dataType == BEDATATYPE.BE_DATATYPE_UINT32)
            {
                return uint.TryParse(value, out _);
            }
            if (dataType == BEDATATYPE.BE_DATATYPE_INT16)
            {
                return short.TryParse(value, out _);
            }
            if (dataType == BEDATATYPE.BE_DATATYPE_INT32)
            {
                return int.TryParse(value, out _);
            }
            if (dataType == BEDATATYPE.BE_DATATYPE_BOOL)
            {
                if (byte.TryParse(value, out var boolValue))
                {
                    return boolValue == 1 || boolValue == 0;
                }
                return false;
            }
            if (dataType == BEDATATYPE.BE_DATATYPE_STRING)
            {
                return true;
            }
            return false;
        }

        private bool DataItemHasAddress(IImportDataItemLight dataItemInRepository, IImportDataItemLight dataItem, string originalAddress, string tagNameOffset)
        {

            // The name test passes for the original name plus tagNameOffset or for any copied tag
            // at the same original address; tags listed for the STRING update never match.
            if (!IsTagOffsetOrGainExpression(dataItemInRepository) &&
                string.Compare(dataItemInRepository.OriginalAddress, originalAddress, StringComparison.OrdinalIgnoreCase) == 0 &&
                (string.Compare(dataItemInRepository.OriginalName, dataItem.OriginalName + tagNameOffset, StringComparison.OrdinalIgnoreCase) == 0 || IsCopiedTag(dataItemInRepository)) &&
                dataItemInRepository.DataType == dataItem.DataType)
            {
                return dataItemInRepository.ControllerNumber == dataItem.ControllerNumber;
            }

            return false;
        }

        /// <summary>
        /// True when offset or gain differs from the defaults or either expression is set.
        /// </summary>
        private bool IsCopiedTag(IImportDataItemLight dataItem)
        {
            return dataItem.Offset != Tools.OpcClient.DataItemBase.DefaultOffset ||
                dataItem.Gain != Tools.OpcClient.DataItemBase.DefaultGain ||
                dataItem.ReadExpression != null ||
                dataItem.WriteExpression != null;
        }

        private bool DataItemHasDatatype(IImportDataItemLight dataItemInRepository, IImportDataItemLight dataItem, string originalAddress)
        {

            // Like DataItemHasAddress, but without the tagNameOffset suffix and without the data
            // type check; used as the fallback pass.
            if (!IsTagOffsetOrGainExpression(dataItemInRepository) &&
                string.Compare(dataItemInRepository.OriginalAddress, originalAddress, StringComparison.OrdinalIgnoreCase) == 0 &&
                (string.Compare(dataItemInRepository.OriginalName, dataItem.OriginalName, StringComparison.OrdinalIgnoreCase) == 0 || IsCopiedTag(dataItemInRepository)))
            {
                return dataItemInRepository.ControllerNumber == dataItem.ControllerNumber;
            }

            return false;
        }

        public string ConvertToUnicode(string text)
        {
            if (!ConvertOemToUnicode)
            {
                return text;
            }
            return nameCreationHelperService.Value.ConvertToUnicode(text);
        }

        /// <summary>
        /// Forwards to ConversionColorHelper.ApplyFillStyle.
        /// </summary>
        public void SetStrokeAppearance(UIElement control, int color, string appearance)
        {
            ConversionColorHelper.ApplyFillStyle(control, color, appearance);
        }

        /// <summary>
        /// Forwards to ConversionColorHelper.ApplyTransparency.
        /// </summary>
        public void SetStrokeAppearance(UIElement control, Brush strokeBrush, double strokeThickness)
        {
            ConversionColorHelper.ApplyTransparency(control, strokeBrush, strokeThickness);
        }

        public Brush CreateBrush(int borderColor, int color, string appearance)
        {
            // Passes the import service's SourcePanelIsMonochrome flag, so the brush depends on
            // the panel being imported.
            return ConversionColorHelper.GetBrushFromColors(borderColor, color, appearance, informationDesignerImportService.Value.SourcePanelIsMonochrome);
        }

        public void SetFillColors(UIElement control, string appearance, int color, int foreground)
        {
            // Also passes SourcePanelIsMonochrome.
            ConversionColorHelper.CreateFill(control, appearance, color, foreground, informationDesignerImportService.Value.SourcePanelIsMonochrome);
        }

        public void SetBevelStyle(UIElement control, string appearance, double strokeThickness)
        {
            ConversionColorHelper.CreateBorder(control, appearance, strokeThickness);
        }

        /// <summary>
        /// Flat, flat mono and transparent modes give None; lowered modes give Sunken; any other
        /// string gives Raised. A null appearance throws NullReferenceException.
        /// </summary>
        public BevelStyle GetBevelStyle(string appearance)
        {
            if (appearance.Equals(ConversionValueInputData.ColorModeFlat) ||
                appearance.Equals(ConversionValueInputData.ColorModeFlatMono) ||
                appearance.Equals(ConversionValueInputData.ColorModeTransparent))
            {
                return BevelStyle.None;
            }
            if (appearance.Equals(ConversionValueInputData.ColorModeLowered) ||
                appearance.Equals(ConversionValueInputData.ColorModeLoweredIdBorder))
            {
                return BevelStyle.Sunken;
            }
            return BevelStyle.Raised;
        }

        public IAppearanceAdapter GetAppearanceAdapter(UIElement control)
        {
            return ConversionColorHelper.GetAppearanceAdapter(control);
        }

        public Color ConvertToColorFX(int color)
        {
            // Returns a WPF media color; ConvertToColor below returns the System.Drawing type for
            // the same integer.
            return ConversionColorHelper.GetMediaColor(color);
        }

        public System.Drawing.Color ConvertToColor(int color)
        {
            return ConversionColorHelper.GetDrawingColor(color);
        }
        #endregion Methods
    }
}
