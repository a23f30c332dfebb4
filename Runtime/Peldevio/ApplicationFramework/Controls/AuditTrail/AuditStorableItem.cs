using System;
using System.Collections.Generic;
using System.Data;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Storage.Common;
using Peldevio.ApplicationFramework.Common.Database;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.AuditTrail
{
    /// <summary>
    /// Implementation that stores an audit item.
    /// </summary>
    public class AuditStorableItem : IAuditStorableItem, IStorableItem
    {
        /// <summary>
        /// The message of the current audit entry.
        /// </summary>
        private string message;

        /// <summary>
        /// The description of the current audit entry.
        /// </summary>
        private string description;

        /// <summary>
        /// The before value of the current audit entry.
        /// </summary>
        private string valueBefore;

        /// <summary>
        /// The after value of the current audit entry.
        /// </summary>
        private string valueAfter;

        /// <summary>
        /// The time stamp of the current audit entry.
        /// </summary>
        private DateTime timeStamp;

        /// <summary>
        /// The user the current audit entry was made on.
        /// </summary>
        private string user;

        /// <summary>
        /// The id of the current audit entry.
        /// </summary>
        private int id;

        /// <summary>
        /// Initializes a new instance of the <see cref="AuditStorableItem"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public AuditStorableItem(string message)
            : this(message, ServiceContainerCF.GetService<IDateTimeEditService>())
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Peldevio.ApplicationFramework.Controls.AuditTrail.AuditStorableItem"/> class.
        /// </summary>
        /// <param name="message">The message of the audit entry.</param>
        /// <param name="dateTimeEditService">The date time edit service.</param>
        public AuditStorableItem(string message, IDateTimeEditService dateTimeEditService)
        {
            this.Message = message;
            this.TimeStamp = dateTimeEditService.LocalTime;
        }

        /// <summary>
        /// Gets the display message of this audit entry.
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                return this.Message.GetTranslation();
            }
        }

        /// <summary>
        /// Gets or sets the message of this audit entry.
        /// </summary>
        [StoragePersist]
        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
            }
        }

        /// <summary>
        /// Gets or sets the description of this audit entry.
        /// </summary>
        [StoragePersist]
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the value before.
        /// </summary>
        [StoragePersist]
        public string ValueBefore
        {
            get
            {
                return this.valueBefore;
            }

            set
            {
                this.valueBefore = value;
            }
        }

        /// <summary>
        /// Gets or sets the value after.
        /// </summary>
        [StoragePersist]
        public string ValueAfter
        {
            get
            {
                return this.valueAfter;
            }

            set
            {
                this.valueAfter = value;
            }
        }

        /// <summary>
        /// Gets or sets the time stamp of this audit entry.
        /// </summary>
        [StoragePersist]
        public DateTime TimeStamp
        {
            get
            {
                return this.timeStamp;
            }

            set
            {
                this.timeStamp = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the user this audit entry was created for.
        /// </summary>
        [StoragePersist]
        public string UserName
        {
            get
            {
                return this.user;
            }

            set
            {
                this.user = value;
            }
        }

        /// <summary>
        /// The id of the object
        /// </summary>
        [StoragePersist(true, true)]
        protected virtual int Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        protected string TableName
        {
            get
            {
                return SystemTableNames.AuditTableName;
            }
        }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        protected virtual object PrimaryKey
        {
            get
            {
                return this.Id;
            }
        }

        /// <summary>
        /// Create a list of audit trail entries.
        /// </summary>
        /// <param name="reader">
        /// The for accessing the data.
        /// </param>
        /// <returns>
        /// A <see cref="IEnumerable{AuditStorableItem}"/>.
        /// </returns>
        public static IEnumerable<AuditStorableItem> Create(IDataReader reader)
        {
            int message = reader.GetOrdinal(SystemTableNames.AuditFields.MESSAGE);
            int userName = reader.GetOrdinal(SystemTableNames.AuditFields.USER_ID);
            int description = reader.GetOrdinal(SystemTableNames.AuditFields.DESCRIPTION);
            int timeStamp = reader.GetOrdinal(SystemTableNames.AuditFields.ENERGISE_TIMESTAMP);
            int valueBefore = reader.GetOrdinal(SystemTableNames.AuditFields.OLD_VALUE);
            int valueAfter = reader.GetOrdinal(SystemTableNames.AuditFields.NEW_VALUE);
            
            var list = new List<AuditStorableItem>();

            while (reader.Read())
            {
                list.Add(
                    new AuditStorableItem(GetStringValueFromDatabase(reader[message]))
                        {
                            UserName = GetStringValueFromDatabase(reader[userName]),
                            Description = GetStringValueFromDatabase(reader[description]),
                            TimeStamp = GetDateTimeValueFromDatabase(reader[timeStamp]),
                            ValueBefore = GetStringValueFromDatabase(reader[valueBefore]),
                            ValueAfter = GetStringValueFromDatabase(reader[valueAfter])
                        });
            }

            return list;
        }
        
        /// <summary>
        /// Converts the database value.
        /// </summary>
        /// <param name="o">The object to convert.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        private static DateTime GetDateTimeValueFromDatabase(object o)
        {
            if (DBNullValidation.IsNull(o))
            {
                return DateTime.MinValue;
            }

            return Convert.ToDateTime(o);
        }

        /// <summary>
        /// Converts the database value.
        /// </summary>
        /// <param name="o">The object to convert.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        private static string GetStringValueFromDatabase(object o)
        {
            if (DBNullValidation.IsNull(o))
            {
                return string.Empty;
            }

            return Convert.ToString(o);
        }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        string IStorableItem.TableName
        {
            get
            {
                return this.TableName;
            }
        }

        /// <summary>
        /// Gets the primary key.
        /// </summary>
        object IStorableItem.PrimaryKey
        {
            get
            {
                return this.PrimaryKey;
            }
        }

        string IAuditStorableItem.Message
        {
            get
            {
                return this.Message;
            }

            set
            {
                this.Message = value;
            }
        }

        string IAuditStorableItem.Description
        {
            get
            {
                return this.Description;
            }

            set
            {
                this.Description = value;
            }
        }

        string IAuditStorableItem.ValueBefore
        {
            get
            {
                return this.ValueBefore;
            }

            set
            {
                this.ValueBefore = value;
            }
        }

        string IAuditStorableItem.ValueAfter
        {
            get
            {
                return this.ValueAfter;
            }

            set
            {
                this.ValueAfter = value;
            }
        }

        DateTime IAuditStorableItem.TimeStamp
        {
            get
            {
                return this.TimeStamp;
            }

            set
            {
                this.TimeStamp = value;
            }
        }

        string IAuditStorableItem.UserName
        {
            get
            {
                return this.UserName;
            }

            set
            {
                this.UserName = value;
            }
        }
    }
}
