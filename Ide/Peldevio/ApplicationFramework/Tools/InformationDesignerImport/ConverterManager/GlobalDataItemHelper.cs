/*
 * Decides whether the global counterpart of an imported data item must switch to a float data
 * type. The parameterless constructor obtains the global reference service lazily from the service
 * container, and the other constructor takes one directly. The check looks at gain and offset
 * first, then at the scripts of the item's read and write expressions.
 */
using System.Linq;
using Peldevio.ApplicationFramework.Common.Extensions.System;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters;
using Peldevio.ApplicationFramework.Interop.DataSource;
using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    public class GlobalDataItemHelper
    {
        private readonly ILazy<IGlobalReferenceService> _globalReferenceService;

        public GlobalDataItemHelper() : this(ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>())
        {
        }

        public GlobalDataItemHelper(ILazy<IGlobalReferenceService> globalReferenceService)
        {
            _globalReferenceService = globalReferenceService;
        }

        public void SetGlobalDataTypeToFloatIfGainOrOffsetContainsDecimals(IGlobalDataItem globalDataItem,
            IImportDataItemLight dataItemLight)
        {
            // If either gain or offset counts as a fraction according to IsFraction, the type
            // becomes float and no expressions are examined.
            if (dataItemLight.Gain.IsFraction() || dataItemLight.Offset.IsFraction())
            {
                globalDataItem.GlobalDataType = BEDATATYPE.bedtFloat;
                return;
            }

            // Otherwise scripts are only inspected when OffsetGainConverter reports that the read
            // or the write expression name matches the item's name.
            if (OffsetGainConverter.MatchReadExpressionName(dataItemLight.ReadExpression, dataItemLight.Name)
                || OffsetGainConverter.MatchWriteExpressionName(dataItemLight.WriteExpression, dataItemLight.Name))
            {
                // The lazy service's Value is first read here. With no expression manager
                // registered, the data type is left unchanged.
                var expressionManager =
                    _globalReferenceService.Value.GetObjects<IExpressionManager>(false).FirstOrDefault();
                if (expressionManager == null)
                {
                    return;
                }

                // Float is set if any expression named like the read or write expression has a
                // slash or asterisk anywhere in its script. For example, "value * 10" qualifies
                // and "value + 10" does not. Otherwise the existing type is kept.
                if (expressionManager.Expressions.Where(a =>
                        a.Name == dataItemLight.ReadExpression || a.Name == dataItemLight.WriteExpression)
                    .Any(a => Regex.Match(a.Script, @"\/|\*").Success))
                {
                    globalDataItem.GlobalDataType = BEDATATYPE.bedtFloat;
                }
            }
        }
    }
}
