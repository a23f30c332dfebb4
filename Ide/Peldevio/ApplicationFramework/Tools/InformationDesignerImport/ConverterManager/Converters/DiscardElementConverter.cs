/*
 * Drops the listed element types during import without converting them, and warns at most once per
 * element name. Each ElementConverter attribute routes one element name to this converter. Convert
 * produces no output. It only tracks the names it has already met in discardedElementNames, so the
 * text from GetUIMessage reaches ConverterManager.ImportLogger only the first time this instance
 * sees a name.
 */
using System.Collections.Generic;
using System.Xml;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    [ElementConverter("Driver")]
    [ElementConverter("SetupClock")]
    [ElementConverter("SetupCountry")]
    [ElementConverter("SetupOnline")]
    [ElementConverter("SetupPrinter")]
    [ElementConverter("PLCPort")]
    [ElementConverter("NetPort")]
    [ElementConverter("PTNPort")]
    [ElementConverter("SetupDataBuffert")]
    [ElementConverter("SetupDisk")]
    [ElementConverter("SetupExpansionPorts")]
    [ElementConverter("SetupModem")]
    [ElementConverter("PortSel")]
    [ElementConverter("RS232")]
    [ElementConverter("RS422")]
    [ElementConverter("SetupNoProt")]
    [ElementConverter("NetServices")]
    [ElementConverter("NetConnections")]
    [ElementConverter("NetAccounts")]
    [ElementConverter("SetupTransparentCfg")]
    [ElementConverter("EkeyContainer")]
    [ElementConverter("SetupIOTimegroups")]
    [ElementConverter("SetupCFCard")]
    [ElementConverter("SetupRuntimeFonts")]
    [ElementConverter("SetupBeppExpansionPort")]
    [ElementConverter("SystemBlock")]
    [ElementConverter("GrSysMonitor")]
    [ElementConverter("TimeChContainer")]
    [ElementConverter("SymbolContainer")]
    [ElementConverter("DocHeader")]
    [ElementConverter("BlockDiagramSettings")]
    [ElementConverter("MacrosContainer")]
    [ElementConverter("DriverDataExchangeContainer")]
    [ElementConverter("LoggerContainer")]
    internal partial class DiscardElementConverter : ConverterBase
    {
        /// <summary>
        /// Names this instance has already handled; the list lives as long as the instance, so
        /// repeated elements with the same name stay silent.
        /// </summary>
        private readonly List<string> discardedElementNames;

        public DiscardElementConverter()
        {
            this.discardedElementNames = new List<string>();
        }

        public override void Convert(XmlNode element)
        {
            string value;
            if (!this.discardedElementNames.Contains(element.Name))
            {
                // The name is recorded before the message lookup, so a name whose GetUIMessage
                // result is null is still marked and never looked up again; for example, three
                // SetupPrinter nodes cause one lookup and at most one warning.
                this.discardedElementNames.Add(element.Name);
                if ((value = this.GetUIMessage(element.Name)) != null)
                {
                    this.ConverterManager.ImportLogger.LogWarning(value);
                }
            }
        }
    }
}
