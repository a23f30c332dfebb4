/*
 * Storable audit trail record holding a message, a description, the values before and after a
 * change, a timestamp and a user name.
 */
using System;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IAuditStorableItem : IStorableItem
    {
        string Message { get; set; }
        string Description { get; set; }
        string ValueBefore { get; set; }
        string ValueAfter { get; set; }
        DateTime TimeStamp { get; set; }
        string UserName { get; set; }
    }
}
