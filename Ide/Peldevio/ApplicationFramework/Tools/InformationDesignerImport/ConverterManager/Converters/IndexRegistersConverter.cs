/*
 * Reads up to sixty numbered pairs of Name and DataConnection attributes, with suffixes 0 to 59.
 * For each pair whose name is non-empty, it builds a data connection string and adds index
 * registers to the first global controller found by the global reference service. A register's
 * number is the attribute suffix plus one, so suffix 0 becomes register 1. One register is added
 * for controller "PLC1", and a second one for "PLC4" when the repository maps exactly four
 * controller indexes. The base conversion runs only after all registers have been added.
 */
using System.Globalization;
using System.Linq;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The converter class for IndexRegister node in information designer.
    /// </summary>
    [ElementConverter("SetupIndex")]
    internal class IndexRegistersConverter : ConverterBase
    {
        #region Protected Methods
        /// <summary>
        /// Converts this instance.
        /// </summary>
        protected override void DoConvert()
        {
            // Indexes from 0 to 59
            const short MaxExistingIndexNumber = 60;

            for (var i = (short)0; i < MaxExistingIndexNumber; i++)
            {
                // Attribute names are the base name followed by the loop index, so index 7 reads
                // the Name attribute suffixed with 7; an empty or missing name skips that index
                // entirely.
                var existingPlcName = this.GetValue(string.Format(CultureInfo.CurrentCulture, "{0}{1}", ConversionAttributes.Name, i));
                if (!string.IsNullOrEmpty(existingPlcName))
                {
                    var plcAddress = this.GetValue(string.Format(CultureInfo.CurrentCulture, "{0}{1}", ConversionAttributes.DataConnection, i));

                    // Resolved anew on each matching index; First() throws if no global controller
                    // exists, and the cast requires the concrete GlobalController type.
                    var indexRegisters = ((GlobalController)ServiceContainerCF.GetService<IGlobalReferenceService>().GetObjects<IGlobalController>(true).First()).IndexRegisters;

                    // The host type and last argument are passed as fixed values, so the string is
                    // built only from the PLC name and address read above.
                    var tag = ConversionHelper.GetDataConnectionString(existingPlcName, plcAddress, (int)HostType.Unknown, int.MinValue);
                    indexRegisters.Add(CreateTag(string.Format(CultureInfo.InvariantCulture, "{0}{1}", "PLC", 1), i + 1, tag));

                    // Only a count of exactly four adds the duplicate register for "PLC4"; any
                    // other count leaves only the "PLC1" entry.
                    if (this.ConverterManager.ConverterRepository.ControllerIndexToControllers.Count == 4)
                    {
                        indexRegisters.Add(CreateTag(string.Format(CultureInfo.InvariantCulture, "{0}{1}", "PLC", 4), i + 1, tag));
                    }
                }
            }

            base.DoConvert();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates the tag.
        /// </summary>
        /// <param name="controllerName">Name of the controller.</param>
        /// <param name="indexNumber">The index number.</param>
        /// <param name="indexTag">The index tag.</param>
        /// <returns>The index register.</returns>
        private static IndexRegister CreateTag(string controllerName, int indexNumber, string indexTag)
        {
            // The narrowing cast is safe in range here because callers pass at most 60.
            return new IndexRegister { ControllerName = controllerName, IndexNumber = (short)indexNumber, DataConnection = indexTag };
        }
        #endregion
    }
}
