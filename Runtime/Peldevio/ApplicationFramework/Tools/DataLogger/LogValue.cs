using System.Diagnostics;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Tools.DataLogger
{
    /// <summary>
    /// Defines a base class for a log value that can be saved to database.
    /// </summary>
    public class LogValue : ILogValue, IStorableItem
    {
        /// <summary>
        /// Value stored in the log value.
        /// </summary>
        private object value;

        /// <summary>
        /// Log item name. This is the name of the log item that this value belongs to.
        /// </summary>
        private readonly string logItemName;

        /// <summary>
        /// Creates a new instance of <see cref="LogValue"/>.
        /// </summary>
        /// <param name="logItemName">Name of the log item that this value belongs to.</param>
        public LogValue(string logItemName)
        {
            this.logItemName = logItemName;
        }

        // Defines log value.
        [StoragePersistAttribute]
        protected virtual object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        protected virtual string TableName
        {
            get { return this.logItemName; }
        }
       
        protected virtual object PrimaryKey
        {
            get 
            { 
                return null; 
            }
        }

        #region ILogValue members
        /// <summary>
        /// See <see cref="ILogValue.Value"/> for details.
        /// </summary>
        object ILogValue.Value
        {
            [DebuggerStepThrough]
            get { return Value; }
            [DebuggerStepThrough]
            set { Value = value; }
        }
        #endregion

        #region IStorableItem Isolated members
        string IStorableItem.TableName
        {
            // Data log items are not associated to specific object that will free of items stored there. No need for special handling.
            [DebuggerStepThrough]
            get { return TableName; }
        }

        object IStorableItem.PrimaryKey
        {
            // The class is unable to contribute to the deterministic cleaning of the database. It wont issue any table cleanning.
            [DebuggerStepThrough]
            get { return PrimaryKey; }
        }
        #endregion IStorableItem Isolated members
    }
}
