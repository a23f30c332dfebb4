/*
 * Describes one audit record stored in the database: a message and description, the value before
 * and after a change, when it happened and which user made it. Table name and primary key come
 * from IDatabaseItem.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAuditDatabaseItem : IDatabaseItem
    {
        string Message
        {
            get;
            set;
        }
        string Description
        {
            get;
            set;
        }

        string ValueBefore
        {
            get;
            set;
        }

        string ValueAfter
        {
            get;
            set;
        }

        DateTime TimeStamp
        {
            get;
            set;
        }

        string UserName
        {
            get;
            set;
        }
    }
}
