/*
 * Turns a global data item into a LightweightTag, but only when the item uses none of the features
 * a lightweight tag cannot carry. CreateFrom runs a chain of checks and returns null as soon as
 * one fails; otherwise it copies name, item id, poll interval, type, activity, description and
 * initial value. Every comparison value is held in a Lazy field, so the GlobalDataItem defaults
 * and the cross-reference query are each worked out at most once per creator instance, on first
 * need.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Core.Api.CrossReference;
using Core.Api.DataSource;
using Assertion = Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Extensions.Generics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.CodeDOM
{
    /// <summary>
    /// Instances cache their defaults and the structure-referenced name set, so one creator
    /// reflects the cross-reference state at the time of its first query, not later changes.
    /// </summary>
    internal class LightweightTagCreator
    {
        /// <summary>
        /// The cross-reference query service is resolved from the service container on first use.
        /// </summary>
        public LightweightTagCreator()
            : this(new Lazy<ICrossReferenceQueryService>(Core.Api.Service.ServiceContainerCF.GetService<ICrossReferenceQueryService>))
        {
        }

        /// <summary>
        /// Wires up lazy fields only; no service call or default lookup happens here, so building a
        /// creator costs nothing until CreateFrom needs a value.
        /// </summary>
        public  LightweightTagCreator(Lazy<ICrossReferenceQueryService> crossReferenceQueryService)
        {
            _crossReferenceQueryService = crossReferenceQueryService;
            _structureReferencedTags = new Lazy<HashSet<string>>(GetStructureReferencedDataItems);
            // The null local gives the GetDefaultValue extension calls their GlobalDataItem type,
            // so each lambda reads a per-type default through its property selector rather than
            // from an instance.
            GlobalDataItem globalDataItem = null;
            _defaultGain = new Lazy<double>(() => globalDataItem.GetDefaultValue(gdi => gdi.Gain));
            _defaultOffset = new Lazy<double>(() => globalDataItem.GetDefaultValue(gdi => gdi.Offset));
            _defaultAccessRight = new Lazy<AccessRights>(() => globalDataItem.GetDefaultValue(gdi => gdi.AccessRight));
            _defaultReadExpression = new Lazy<string>(() => globalDataItem.GetDefaultValue(gdi => gdi.ReadExpression));
            _defaultWriteExpression = new Lazy<string>(() => globalDataItem.GetDefaultValue(gdi => gdi.WriteExpression));
            _defaultNonVolatile = new Lazy<bool>(() => globalDataItem.GetDefaultValue(gdi => gdi.NonVolatile));
            _defaultIndexRegisterNumber = new Lazy<short>(() => globalDataItem.GetDefaultValue(gdi => gdi.IndexRegisterNumber));
            _defaultLogToAuditTrail = new Lazy<bool>(() => globalDataItem.GetDefaultValue(gdi => gdi.LogToAuditTrail));
        }

        /// <summary>
        /// Returns null, not a partial tag, when any check in CanBeTransformedIntoLightweightTag
        /// fails, so callers must handle a null result.
        /// </summary>
        public LightweightTag CreateFrom(IGlobalDataItem globalDataItem)
        {
            Assertion.Assert.IsNotNull(globalDataItem, "The globalDataItem may not be null");

            if (CanBeTransformedIntoLightweightTag(globalDataItem) == false)
            {
                return null;
            }

            // The checks allow at most one data item; with none, SingleOrDefault yields null and
            // the tag gets an empty item id.
            IDataItem dataItem = globalDataItem.DataItems.SingleOrDefault();
            string itemId = dataItem != null ? dataItem.FullName : String.Empty;
            return new LightweightTag(
                globalDataItem.Name, 
                itemId, 
                globalDataItem.PollGroup.Interval,
                globalDataItem.GlobalDataTypeOrDataTypeIfDefault,
                globalDataItem.AlwaysActive,
                globalDataItem.Description,
                globalDataItem.InitialValue);
        }

        private bool CanBeTransformedIntoLightweightTag(IGlobalDataItem globalDataItem)
        {
            // The && chain short-circuits in this order, so the cross-reference query behind
            // HasStructureReferencedTagName runs only for items that pass the first three checks,
            // and the default lookups only for those that pass it.
            return
                IsReferencedByStructure(globalDataItem) == false               // On tags referenced by structure components default values should be used
                && ContainsUniqueDataItemOnlyWithoutConversion(globalDataItem) // Trailing components must be ignored but conversed values cannot be supported
                && ContainsRedundandAccessLevels(globalDataItem) == false  // DataAccessOnly clients cannot support access levels
                && HasStructureReferencedTagName(globalDataItem) == false     // StructureReferencedTags cannot be supported
                && HasCustomGain(globalDataItem) == false                      // Gain cannot be supported           
                && HasCustomOffset(globalDataItem) == false                    // Offset cannot be supported     
                && HasCustomAccessRight(globalDataItem) == false               // Access rights cannot be supported
                && HasCustomReadExpression(globalDataItem) == false            // Expressons cannot be supported
                && HasCustomWriteExpression(globalDataItem) == false           // Expressons cannot be supported
                && HasCustomNonVolatile(globalDataItem) == false               // NonVolatile cannot be supported     
                && HasCustomIndexRegisterNumber(globalDataItem) == false       // ARs cannot be supported     
                && HasCustomLogToAuditTrail(globalDataItem) == false;           // DfbLogToAuditTrail cannot be supported    
        }

        /// <summary>
        /// True for array tags, which are rejected.
        /// </summary>
        private static bool IsReferencedByStructure(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.IsArrayTag;
        }

        /// <summary>
        /// Rejects system data items and any item mapped to two or more data items; zero or one
        /// data item passes.
        /// </summary>
        private static bool ContainsUniqueDataItemOnlyWithoutConversion(IGlobalDataItem globalDataItem)
        {
            var containsSystemDataItem = globalDataItem is ISystemDataItem;
            return (containsSystemDataItem) == false
                && (globalDataItem.DataItems.Count > 1) == false;
        }

        /// <summary>
        /// A null or empty access-rights collection counts as having no access levels.
        /// </summary>
        private static bool ContainsRedundandAccessLevels(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.AccessRights != null
                && globalDataItem.AccessRights.Any();
        }

        /// <summary>
        /// The first call builds the name set from the cross-reference service; later calls reuse
        /// it.
        /// </summary>
        private bool HasStructureReferencedTagName(IGlobalDataItem globalDataItem)
        {
            return _structureReferencedTags.Value.Contains(globalDataItem.Name);
        }

        /// <summary>
        /// Any difference beyond double.Epsilon counts as custom: if the default were 1, a gain of
        /// 1 passes, while 2 differs by 1 and is rejected.
        /// </summary>
        private bool HasCustomGain(IGlobalDataItem globalDataItem)
        {
            return Math.Abs(globalDataItem.Gain - _defaultGain.Value) > double.Epsilon; 
        }

        /// <summary>
        /// Same tolerance rule as HasCustomGain, applied to the offset.
        /// </summary>
        private bool HasCustomOffset(IGlobalDataItem globalDataItem)
        {
            return Math.Abs(globalDataItem.Offset - _defaultOffset.Value) > double.Epsilon;
        }

        private bool HasCustomAccessRight(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.AccessRight != _defaultAccessRight.Value;
        }

        private bool HasCustomReadExpression(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.ReadExpression != _defaultReadExpression.Value; 
        }

        private bool HasCustomWriteExpression(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.WriteExpression != _defaultWriteExpression.Value;
        }

        private bool HasCustomNonVolatile(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.NonVolatile != _defaultNonVolatile.Value;
        }

        private bool HasCustomIndexRegisterNumber(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.IndexRegisterNumber != _defaultIndexRegisterNumber.Value;
        }

        private bool HasCustomLogToAuditTrail(IGlobalDataItem globalDataItem)
        {
            return globalDataItem.LogToAuditTrail != _defaultLogToAuditTrail.Value;
        }

        /// <summary>
        /// Each cross-reference source name starting with "Structure Tag/Sub-tag" is kept with that
        /// text removed, so "Structure Tag/Sub-tagMotor1" becomes "Motor1"; null or empty source
        /// names are skipped. Replace removes every occurrence, not only the leading one.
        /// Duplicates collapse in the HashSet.
        /// </summary>
        private HashSet<string> GetStructureReferencedDataItems()
        {
            var structureSubTagExpression = string.Format(@"Structure Tag{0}Sub-tag", TagSeperator);
            var crossRefernceResult = _crossReferenceQueryService.Value.GetReferences<ICrossReferenceItem>(CrossReferenceTypes.Tag.ToString());
            return new HashSet<string>(crossRefernceResult
                .Where(crossReferenceItem => string.IsNullOrEmpty(crossReferenceItem.SourceFullName) == false
                                             && crossReferenceItem.SourceFullName.StartsWith(structureSubTagExpression))
                .Select(crossReferenceItem => crossReferenceItem.SourceFullName.Replace(structureSubTagExpression, string.Empty)));
        }

        
        /// <summary>
        /// Joins "Structure Tag" and "Sub-tag" into the prefix that GetStructureReferencedDataItems
        /// matches and strips.
        /// </summary>
        private const string TagSeperator = "/";
        private readonly Lazy<ICrossReferenceQueryService> _crossReferenceQueryService;
        private readonly Lazy<HashSet<string>> _structureReferencedTags;

        /// <summary>
        /// Per-type defaults that the HasCustom checks compare against; each is computed on first
        /// access and then reused.
        /// </summary>
        private readonly Lazy<double> _defaultGain;
        private readonly Lazy<double> _defaultOffset;
        private readonly Lazy<AccessRights> _defaultAccessRight;
        private readonly Lazy<string> _defaultReadExpression;
        private readonly Lazy<string> _defaultWriteExpression;
        private readonly Lazy<bool> _defaultNonVolatile;
        private readonly Lazy<short> _defaultIndexRegisterNumber;
        private readonly Lazy<bool> _defaultLogToAuditTrail;
    }
}
