/*
 * Represents one imported global data item by wrapping an IImportDataItemLight and adding what
 * only a global item carries: an always-active flag, a non-volatile flag, a list of action infos
 * and a list of script event infos. All the light-item properties hold no state of their own here;
 * each get and set goes straight to the wrapped object. A change made through this class is
 * therefore seen by anyone else who holds the same wrapped instance. The extra flags and lists
 * live only in this wrapper.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Private
{
    internal class ImportGlobalDataItem : IImportGlobalDataItem, IImportDataItemLight
    {
        /// <summary>
        /// Backing store for every IImportDataItemLight member below; it is not null-checked, so a
        /// null here makes the first delegated property access throw a NullReferenceException.
        /// </summary>
        private IImportDataItemLight _importDataItemLight;

        /// <summary>
        /// Created once per item and never replaced, so callers fill it through the ActionInfos
        /// getter, which always returns this same instance.
        /// </summary>
        private readonly List<GlobalDataItemActionInfo> _actionInfos = new List<GlobalDataItemActionInfo>();

        /// <summary>
        /// Like the action list, this is one list for the item's lifetime that callers add to
        /// through ScriptEventInfos.
        /// </summary>
        private readonly IList<GlobalDataItemScriptEventInfo> _scriptEventInfos = new List<GlobalDataItemScriptEventInfo>();

        /// <summary>
        /// The wrapped item is kept by reference, not copied, so values already set on it show
        /// through this wrapper at once.
        /// </summary>
        public ImportGlobalDataItem(IImportDataItemLight importDataItemLight)
        {
            _importDataItemLight = importDataItemLight;
        }

        public bool AlwaysActive { get; set; }

        public List<GlobalDataItemActionInfo> ActionInfos { get { return _actionInfos; } }

        public IList<GlobalDataItemScriptEventInfo> ScriptEventInfos { get { return _scriptEventInfos; } }

        public bool NonVolatile { get; set; }

        #region IImportDataItemLight

        /// <summary>
        /// Each member of this region only forwards to the wrapped item; nothing is cached, so a
        /// read always reflects the wrapped item's current value.
        /// </summary>
        public string Name
        {
            get { return _importDataItemLight.Name; }
            set { _importDataItemLight.Name = value; }
        }

        public string OriginalName
        {
            get { return _importDataItemLight.OriginalName; }
            set { _importDataItemLight.OriginalName = value; }
        }

        public string Address
        {
            get { return _importDataItemLight.Address; }
            set { _importDataItemLight.Address = value; }
        }

        public string OriginalAddress
        {
            get { return _importDataItemLight.OriginalAddress; }
            set { _importDataItemLight.OriginalAddress = value; }
        }

        public int ControllerNumber
        {
            get { return _importDataItemLight.ControllerNumber; }
            set { _importDataItemLight.ControllerNumber = value; }
        }

        public ImportBeDataType DataType
        {
            get { return _importDataItemLight.DataType; }
            set { _importDataItemLight.DataType = value; }
        }

        public string Description
        {
            get { return _importDataItemLight.Description; }
            set { _importDataItemLight.Description = value; }
        }
        public bool DataTypeNotDefined
        {
            get { return _importDataItemLight.DataTypeNotDefined; }
            set { _importDataItemLight.DataTypeNotDefined = value; }
        }

        public int PollGroup
        {
            get { return _importDataItemLight.PollGroup; }
            set { _importDataItemLight.PollGroup = value; }
        }

        public int IndexRegister
        {
            get { return _importDataItemLight.IndexRegister; }
            set { _importDataItemLight.IndexRegister = value; }
        }

        public int OldDataType
        {
            get { return _importDataItemLight.OldDataType; }
            set { _importDataItemLight.OldDataType = value; }
        }

        public string ReadExpression
        {
            get { return _importDataItemLight.ReadExpression; }
            set { _importDataItemLight.ReadExpression = value; }
        }

        public string WriteExpression
        {
            get { return _importDataItemLight.WriteExpression; }
            set { _importDataItemLight.WriteExpression = value; }
        }

        public double Gain
        {
            get { return _importDataItemLight.Gain; }
            set { _importDataItemLight.Gain = value; }
        }

        public double Offset
        {
            get { return _importDataItemLight.Offset; }
            set { _importDataItemLight.Offset = value; }
        }

        #endregion
    }
}
