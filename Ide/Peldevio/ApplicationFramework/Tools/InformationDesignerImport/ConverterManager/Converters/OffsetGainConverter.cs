/*
 * Converts offset and gain settings from an imported graphics object into data bindings.
 * SetOffsetAndGainOnTag decides between two routes: static offset and gain are written onto a copy
 * or the original of the target tag, while dynamic ones become a pair of generated read and write
 * expressions. Both routes try to reuse an existing tag or expression with the same settings
 * before adding new ones, and both end by binding the converted object through
 * SetReadExpressionOn. The handled-tags list in the converter repository is shared state:
 * SetOffsetAndGainOnTag fills it, and IsHandledWithoutExpressions and IsOffsetGainTagHandled read
 * it.
 */
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// Converter for objects using offset and gain properties.
    /// </summary>
    public class OffsetGainConverter : GraphicsControlConverter
    {
        /// <summary>
        /// Written into expression descriptions; HasMatchingReadAndWriteExpressions searches
        /// descriptions for these suffixes to tell generated expressions from other ones.
        /// </summary>
        private const string ReadExpressionNameSuffix = "Read expression for offset and gain";
        private const string WriteExpressionNameSuffix = "Write expression for offset and gain";
        /// <summary>
        /// Generated expression names are a prefix plus the tag name; for example, tag "Motor1"
        /// gives "Read_Motor1" and "Write_Motor1".
        /// </summary>
        private const string ReadExpressionPrefix = "Read_";
        private const string WriteExpressionPrefix = "Write_";

        /// <summary>
        /// Exact, case-sensitive comparison against the name that GetReadExpressionName would build
        /// for tagName.
        /// </summary>
        public static bool MatchReadExpressionName(string readExpression, string tagName)
        {
            return readExpression == ReadExpressionPrefix + tagName;
        }

        public static bool MatchWriteExpressionName(string writeExpression, string tagName)
        {
            return writeExpression == WriteExpressionPrefix + tagName;
        }

        private static string GetReadExpressionName(string tagName)
        {
            return ReadExpressionPrefix + tagName;
        }

        private static string GetWriteExpressionName(string tagName)
        {
            return WriteExpressionPrefix + tagName;
        }

        /// <summary>
        /// Returns null when the stripped tag name is not found in the repository. Otherwise it
        /// returns the tag the converted object ended up bound to.
        /// </summary>
        protected IImportDataItemLight SetOffsetAndGainOnTag(string tagToSetOffsetGainTo, string dynOffsetPropertyName, string dynGainPropertyName, string staticOffsetPropertyName, string staticGainPropertyName)
        {
            // Drops the first GlobalDataItemPrefix.Length characters without checking them, so the
            // caller must pass a name that carries that prefix.
            tagToSetOffsetGainTo = tagToSetOffsetGainTo.Substring(Helpers.ConversionHelper.GlobalDataItemPrefix.Length);

            IImportDataItemLight existingTagWithSameAddressGain = ConversionHelper.GetTagByName(tagToSetOffsetGainTo);
            if (existingTagWithSameAddressGain == null)
            {
                return null;
            }

            // The dynamic tags come from the XML node's data connection strings, read through
            // GetOffsetAndGainDataConnectionProperty.
            var (dynGainTag, dynOffsetTag) = GainOffsetHelper.GetOffsetAndGainTags(XmlNode, dynOffsetPropertyName, dynGainPropertyName, GetOffsetAndGainDataConnectionProperty);

            (double offset, double gain) = GainOffsetHelper.GetStaticOffsetAndGain(
                GetValue(staticOffsetPropertyName, true, null),
                GetValue(staticGainPropertyName, true, null));

            // Static values are stored on both Scaling objects before the branch, so the
            // expression path can also see them.
            dynGainTag.StaticValue = gain;
            dynOffsetTag.StaticValue = offset;

            IImportDataItemLight parsedTag;
            // Uses the static path when neither dynamic property names a tag.
            if (dynGainTag.TagName.IsNullOrEmpty() && dynOffsetTag.TagName.IsNullOrEmpty())
            {
                parsedTag = SetStaticOffsetAndGainOnItem(tagToSetOffsetGainTo, offset, gain, existingTagWithSameAddressGain);
            }
            else if (XmlNode.Name == OffsetGainV300XmlTags.NablaOffsetGain && IsDefaultOffsetAndGain(gain, offset))
            {
                // A NablaOffsetGain node whose static values are gain 1 and offset 0 also uses the
                // static path, even when a dynamic tag is named.
                parsedTag = SetStaticOffsetAndGainOnItem(tagToSetOffsetGainTo, offset, gain, existingTagWithSameAddressGain);
            }
            else
            {
                parsedTag = AddReadWriteExpressionsOnItem(dynGainTag, dynOffsetTag, tagToSetOffsetGainTo, dynGainPropertyName, dynOffsetPropertyName);
            }

            // The tag name is recorded only the first time it is seen, because
            // IsOffsetGainTagHandled returns true only when the name is not yet in the list.
            if (IsOffsetGainTagHandled(tagToSetOffsetGainTo))
            {
                ConverterManager.ConverterRepository.HandledOffsetGainTagsNameList.Add(existingTagWithSameAddressGain, tagToSetOffsetGainTo);
            }
            return parsedTag;
        }

        /// <summary>
        /// Returns true only when it creates and registers a new expression pair for
        /// originalAddress. On a false return, foundTag is set only if an existing expression has
        /// the same read script and a matching data item exists.
        /// </summary>
        private bool TryUseExistingReadAndWriteExpression(string readExpression, string writeExpression, string originalAddress, out IImportDataItemLight foundTag)
        {
            foundTag = null;

            var readExpressionObj = CreateExpression(GetReadExpressionName(originalAddress), ReadExpressionNameSuffix, readExpression);
            var writeExpressionObj = CreateExpression(GetWriteExpressionName(originalAddress), WriteExpressionNameSuffix, writeExpression);

            var controllerExpressionManager = AddExpressionDesigner();
            // A new pair is added only if neither name is already used and the tag was not earlier
            // handled with static values, which is the case IsHandledWithoutExpressions checks.
            if (controllerExpressionManager.Expressions.All(a => a.Name != readExpressionObj.Name && a.Name != writeExpressionObj.Name)
                && !IsHandledWithoutExpressions(originalAddress))
            {
                controllerExpressionManager.Expressions.Add(readExpressionObj);
                controllerExpressionManager.Expressions.Add(writeExpressionObj);

                ConversionHelper.AddOrUpdateTagInRepositoryWithExpressions(originalAddress, readExpressionObj.Name, writeExpressionObj.Name);

                // Can be null even on the true path if no data item name contains the address with
                // both new expression names.
                foundTag = ConverterManager.ControllerConverterManager.DataItems.FirstOrDefault(d => d.Name.Contains(originalAddress) && d.ReadExpression == readExpressionObj.Name && d.WriteExpression == writeExpressionObj.Name);

                return true;
            }

            // Reuse is judged by read script alone; the write script is not compared here.
            var existingReadExpression = controllerExpressionManager.Expressions.FirstOrDefault(a => a.Script.Equals(readExpressionObj.Script));

            if (existingReadExpression != null)
            {
                var addressTag = ConversionHelper.GetTagByName(originalAddress);
                // When the address tag exists, the candidate must share its OriginalName, so that
                // tags with merely similar names are not picked.
                foundTag = ConverterManager.ControllerConverterManager.DataItems.FirstOrDefault(d => d.Name.Contains(originalAddress)
                    && (addressTag == null || d.OriginalName == addressTag.OriginalName)
                    && d.ReadExpression == existingReadExpression.Name);
            }

            return false;
        }

        /// <summary>
        /// True when the name was recorded against an item with no read or write expression,
        /// meaning it was earlier converted with static offset and gain.
        /// </summary>
        private bool IsHandledWithoutExpressions(string tagName)
        {
            return ConverterManager.ConverterRepository.HandledOffsetGainTagsNameList.Any(handledTag =>
                handledTag.Value == tagName
                && handledTag.Key.ReadExpression == null
                && handledTag.Key.WriteExpression == null);
        }

        private bool IsDefaultOffsetAndGain(double gain, double offset)
        {
            // Gain is tested through gain - 1, so for example gain 1 and offset 0 count as
            // default.
            return DataTypeHelper.IsZero(gain - 1) && DataTypeHelper.IsZero(offset);
        }

        /// <summary>
        /// Returns true when the name is absent from the handled list and false once it is there.
        /// </summary>
        private bool IsOffsetGainTagHandled(string dynOffsetOrGain)
        {
            foreach (var handledTag in ConverterManager.ConverterRepository.HandledOffsetGainTagsNameList)
            {
                if (handledTag.Value == dynOffsetOrGain)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The first time an address is handled, the values are written onto the existing item
        /// itself. Later calls with that address reuse a matching tag or add a modified copy, so
        /// earlier bindings keep their offset and gain.
        /// </summary>
        private IImportDataItemLight SetStaticOffsetAndGainOnItem(string address, double offset, double gain, IImportDataItemLight existingTagWithSameAddressGain)
        {
            if (ConversionHelper.FirstTimeTagHandled(address))
            {
                existingTagWithSameAddressGain.Offset = offset;
                existingTagWithSameAddressGain.Gain = gain;

                var tagsWithSameOffsetAndGain = ConversionHelper.GetExistingTagsByGainAndOffset(existingTagWithSameAddressGain, true);
                // If another item already has the same offset and gain, the just-updated item is
                // dropped from DataItems and the binding goes to the other one, which avoids a
                // duplicate.
                if (tagsWithSameOffsetAndGain.Count > 1)
                {
                    ConverterManager.ControllerConverterManager.DataItems.Remove(existingTagWithSameAddressGain);

                    var otherTag = tagsWithSameOffsetAndGain.FirstOrDefault(tag => tag.Name != address);
                    if (otherTag != null)
                    {
                        SetReadExpressionOn(otherTag.Name);
                        return otherTag;
                    }
                }

                SetReadExpressionOn(existingTagWithSameAddressGain.Name);
                return existingTagWithSameAddressGain;
            }

            // A later call looks for a tag with this name that already carries the requested
            // offset and gain before making a new copy.
            var tagWithSameOffsetAndGain = ConversionHelper.FindTagByNameWithSameOffsetAndGain(existingTagWithSameAddressGain.Name, offset, gain);
            if (!string.IsNullOrEmpty(tagWithSameOffsetAndGain?.Name))
            {
                SetReadExpressionOn(tagWithSameOffsetAndGain.Name);
                return tagWithSameOffsetAndGain;
            }

            // No match was found, so a copy with the new offset and gain is added under the name
            // with its global part removed.
            var dataItem = ConversionHelper.GetDataItemCopy(existingTagWithSameAddressGain.Name);
            dataItem.Offset = offset;
            dataItem.Gain = gain;

            var addedTag = ConversionHelper.AddTagNameToRepository(ConversionHelper.GetDataItemNameWithoutGlobalPart(dataItem.Name), dataItem, true);
            SetReadExpressionOn(addedTag.Name);

            // The binding uses the name returned by the repository, while the method returns the
            // local copy.
            return dataItem;
        }

        /// <summary>
        /// Builds read and write scripts from the dynamic gain and offset tags and attaches them to
        /// a data item. If the address already has generated expressions, it works on a copy of the
        /// tag and removes that copy again if an equal tag with identical scripts exists.
        /// </summary>
        private IImportDataItemLight AddReadWriteExpressionsOnItem(Scaling gainTag, Scaling offsetTag, string address, string dynGainPropertyName, string dynOffsetPropertyName)
        {
            string readExpression;
            string writeExpression;

            (readExpression, writeExpression) = GainOffsetHelper.GetExpressionFormatStrings(gainTag, offsetTag, LogSkippedExpressionConversion, dynGainPropertyName, dynOffsetPropertyName);

            // Marks the global data items behind the dynamic gain and offset as always active.
            SetGlobalDataItemAlwaysActive(gainTag, offsetTag);

            // On true, fresh expressions were made for the address itself, so the binding uses the
            // address name.
            if (!TryUseExistingReadAndWriteExpression(readExpression, writeExpression, originalAddress: address, out var foundTag))
            {
                // Another tag already uses the same read script, so it is reused.
                if (foundTag != null && !string.IsNullOrEmpty(foundTag.Name))
                {
                    SetReadExpressionOn(foundTag.Name);
                    return foundTag;
                }

                // Expression names for the address are taken, so a copy of the tag gets its own
                // Read_/Write_ pair based on the copy's name.
                var dataItem = ConversionHelper.GetDataItemCopy(ConversionHelper.GetTagByName(address).Name);

                ConversionHelper.AddTagToRepository(dataItem);

                TryUseExistingReadAndWriteExpression(readExpression, writeExpression, dataItem.Name, out foundTag);

                var controllerExpressionManager = AddExpressionDesigner();

                // Resolved after the second try, so that the names set on the copy can be used to
                // find the expression objects.
                var readExpressionObj = controllerExpressionManager.Expressions.FirstOrDefault(expression => expression.Name.Equals(dataItem.ReadExpression));
                var writeExpressionObj = controllerExpressionManager.Expressions.FirstOrDefault(expression => expression.Name.Equals(dataItem.WriteExpression));

                // Candidates must match the copy in original name, data type, offset, gain and
                // address, so only the expression scripts can still tell them apart.
                var allTagsWithSameOffsetAndGain = ConverterManager.ControllerConverterManager.DataItems.FindAll(otherTag =>
                    otherTag.OriginalName.Equals(dataItem.OriginalName)
                        && ConversionHelper.ConvertDataTypeToString((Interop.DataSource.BEDATATYPE)otherTag.DataType).Equals(ConversionHelper.ConvertDataTypeToString((Interop.DataSource.BEDATATYPE)dataItem.DataType))
                        && otherTag.Offset == dataItem.Offset
                        && otherTag.Gain == dataItem.Gain
                        && otherTag.Address.Equals(dataItem.Address));

                // A count of 1 means only the copy itself matched.
                if (allTagsWithSameOffsetAndGain.Count == 1)
                {
                    SetReadExpressionOn(dataItem.Name);
                    return dataItem;
                }

                // The copy is removed from the candidate list so it cannot match itself.
                allTagsWithSameOffsetAndGain.Remove(dataItem);

                var tagFoundBySameGainAndOffset = allTagsWithSameOffsetAndGain.FirstOrDefault(otherTag =>
                    HasMatchingReadAndWriteExpressions(otherTag, controllerExpressionManager, readExpressionObj, writeExpressionObj));

                if (tagFoundBySameGainAndOffset != null)
                {
                    // An equal tag with identical scripts exists, so the copy and its two new
                    // expressions are discarded.
                    ConverterManager.ControllerConverterManager.DataItems.Remove(dataItem);

                    controllerExpressionManager.Expressions.Remove(readExpressionObj);
                    controllerExpressionManager.Expressions.Remove(writeExpressionObj);

                    SetReadExpressionOn(tagFoundBySameGainAndOffset.Name);
                    return tagFoundBySameGainAndOffset;
                }

                SetReadExpressionOn(dataItem.Name);
                return dataItem;
            }
            SetReadExpressionOn(address);

            return foundTag;
        }

        /// <summary>
        /// This is a workaround to add the option for global alwaysActive 
        /// before any tagWizardManager was executed. It is neccessary to find
        /// the tag by its exact address for now.
        /// </summary>
        /// <param name="gainTag"></param>
        /// <param name="offsetTag"></param>
        private void SetGlobalDataItemAlwaysActive(Scaling gainTag, Scaling offsetTag)
        {
            var gainGlobalTag = ConversionHelper.GetTagWithGlobalDataItemProperties(gainTag.TagName);

            if (gainGlobalTag != null)
            {
                // Only items that have global data item properties are changed; a tag name that is
                // not found is skipped.
                gainGlobalTag.AlwaysActive = true;
            }

            var offsetGlobalTag = ConversionHelper.GetTagWithGlobalDataItemProperties(offsetTag.TagName);
            if (offsetGlobalTag != null)
            {
                offsetGlobalTag.AlwaysActive = true;
            }
        }

        /// <summary>
        /// The argument is the name of a tag or read expression to bind to, not a script.
        /// </summary>
        private void SetReadExpressionOn(string readExpression)
        {
            // For a trend viewer, the binding goes on the last curve, so Curves must hold at least
            // one curve at this point.
            if (ConvertedObject is Peldevio.ApplicationFramework.Controls.Trend.TrendViewer trend)
            {
                // The global read-expression prefix is added in front of the name to form the
                // curve's data source name.
                trend.Curves[trend.Curves.Count - 1].DataSourceName = Helpers.ConversionHelper.ReadGlobalExpressionPrefix + readExpression;
            }
            else
            {
                ConversionHelper.SetDataItemBinding(readExpression, ConvertedObject, false);
            }
        }
        /// <summary>
        /// Passed as a delegate to GainOffsetHelper, which calls it for each XML node it inspects.
        /// </summary>
        private string GetOffsetAndGainDataConnectionProperty(XmlNode xmlNode)
        {
            return GetDataConnectionString(V300TagNames.GlobalTagNameV300, xmlNode);
        }

        /// <summary>
        /// Matches the logging delegate that GainOffsetHelper expects and passes an empty string as
        /// the last argument.
        /// </summary>
        private void LogSkippedExpressionConversion(string tagName, string description, int code)
        {
            LogConversionSkippedAndShowTagName(tagName, description, code, "");
        }

        /// <summary>
        /// Compares the other tag's generated write script and then its read script with the new
        /// ones. Because of the null-conditional operators, a missing expression on both sides
        /// counts as a match, while one side missing does not.
        /// </summary>
        private bool HasMatchingReadAndWriteExpressions(IImportDataItemLight otherTag, IExpressionManager controllerExpressionManager, IExpression readExpressionObj, IExpression writeExpressionObj)
        {
            var otherWriteExpression = controllerExpressionManager.Expressions.FirstOrDefault(expression =>
                expression.Name.Equals(otherTag.WriteExpression) && expression.Description.Contains(WriteExpressionNameSuffix));
            if (otherWriteExpression?.Script != writeExpressionObj?.Script)
            {
                return false;
            }

            var otherReadExpression = controllerExpressionManager.Expressions.FirstOrDefault(expression =>
                expression.Name.Equals(otherTag.ReadExpression) && expression.Description.Contains(ReadExpressionNameSuffix));
            return otherReadExpression?.Script == readExpressionObj?.Script;
        }
    }
}
