namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.BackupActions
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides the base logic for a back up action converter.
    /// </summary>
    internal abstract class BackupActionConverterBase : XamlConverter
    {
        #region Constants

        /// <summary>
        /// Defines the previous name of the backup databases action.
        /// </summary>
        protected const string OldElementName = "Back Up Databases";

        /// <summary>
        /// Defines the current name of the backup databases action.
        /// </summary>
        protected const string NewElementName = "BackupDatabases";

        /// <summary>
        /// Defines the attribute name for a border style.
        /// </summary>
        protected const string BorderStyleName = "BorderStyle";

        /// <summary>
        /// Defines the value for the single border style attribute.
        /// </summary>
        protected const string SingleBorderStyle = "SingleBorder";

        /// <summary>
        /// The key is an identifier in the lookup table, not a display name; unlike the other keys
        /// it contains no spaces.
        /// </summary>
        private const string Enumerations = "BackupAllDatabases";
        private const string ExportAuditTrailDatabase = "Export Audit Trail Database";
        private const string BackupDatabase = "Backup Database";
        private const string BackupProjectArchiveDatabase = "Backup Database For Project Restore";

        #endregion

        #region Fields

        /// <summary>
        /// Keyed by the old action name; each entry fixes which databases a converted action
        /// includes and where it writes them.
        /// </summary>
        private readonly Dictionary<string, ConverterParameters> _backupActionConverters;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BackupActionConverterBase"/> class.
        /// </summary>
        protected BackupActionConverterBase()
        {
            // Flags are, in order, main database, audit trail, non-volatile database, then the
            // destination. For example, "Backup Database" keeps all three databases and targets
            // Internal.
            _backupActionConverters = new Dictionary<string, ConverterParameters>
                                          {
                                              { Enumerations,                    new ConverterParameters(true, true, true, Targets.UsbOrBrowse) },
                                              { ExportAuditTrailDatabase,        new ConverterParameters(false, true, false, Targets.SdCardRecovery) },
                                              { BackupDatabase,                  new ConverterParameters(true, true, true, Targets.Internal) },
                                              { BackupProjectArchiveDatabase,    new ConverterParameters(false, true, false, Targets.UsbOrBrowse) }
                                          };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the dictionary of converter parameters for the back up actions.
        /// </summary>
        protected Dictionary<string, ConverterParameters> BackupActionConverters
        {
            // The same dictionary instance is always returned, so changes made by a derived
            // converter are seen by every later lookup on this instance.
            get
            {
                return _backupActionConverters;
            }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// The destination enumerations.
        /// </summary>
        protected enum Targets
        {
            /// <summary>
            /// Members are converted to text by name, so renaming one changes the description
            /// written by converted actions.
            /// </summary>
            Internal,
            UsbOrBrowse,
            SdCardRecovery
        }

        /// <summary>
        /// Provides parameters to the back up converter.
        /// </summary>
        protected class ConverterParameters
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="ConverterParameters"/> class.
            /// </summary>
            public ConverterParameters(bool mainDatabase, bool auditTrail, bool nonVolatileDatabase, Targets target)
            {
                // All values are fixed at construction; the properties have no setters.
                MainDatabase = mainDatabase;
                AuditTrail = auditTrail;
                NonVolatileDatabase = nonVolatileDatabase;
                // Stores the enum member name, for example "UsbOrBrowse", rather than its numeric
                // value.
                DestinationEnumDescription = target.ToString();
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets a value indicating whether the main database will be included.
            /// </summary>
            public bool MainDatabase { get; }

            /// <summary>
            /// Gets a value indicating whether the audit trail will be included.
            /// </summary>
            public bool AuditTrail { get; }

            /// <summary>
            /// Gets a value indicating whether the non-volatile database will be included.
            /// </summary>
            public bool NonVolatileDatabase { get; }

            /// <summary>
            /// Gets the destination enumeration.
            /// </summary>
            public string DestinationEnumDescription { get; }

            #endregion
        }

        #endregion
    }
}
