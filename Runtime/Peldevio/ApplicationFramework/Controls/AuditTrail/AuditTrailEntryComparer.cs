using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.AuditTrail
{
    public static class AuditTrailEntryComparer
    {
        /// <summary>
        /// This comparer is used to sort audit trail entries by their time stamp.
        /// </summary>
        /// <param name="auditStorableItemOne">The audit trail entry one.</param>
        /// <param name="auditStorableItemTwo">The audit trail entry two.</param>
        /// <returns>The comparison result (see description above).</returns>
        public static int CompareAuditTrailEntriesByTimeStampOldestFirst(IAuditStorableItem auditStorableItemOne, IAuditStorableItem auditStorableItemTwo)
        {
            if (auditStorableItemOne == null)
            {
                if (auditStorableItemTwo == null)
                {
                    return 0;
                }

                return -1;
            }

            if (auditStorableItemTwo == null)
            {
                return 1;
            }

            if (auditStorableItemOne.TimeStamp == auditStorableItemTwo.TimeStamp)
            {
                return 0;
            }

            if (auditStorableItemOne.TimeStamp < auditStorableItemTwo.TimeStamp)
            {
                return -1;
            }

            if (auditStorableItemOne.TimeStamp > auditStorableItemTwo.TimeStamp)
            {
                return 1;
            }

            throw new ApplicationException("Can't compare.");
        }

        /// <summary>
        /// This comparer is used to sort audit trail entries by their time stamp.
        /// </summary>
        /// <param name="auditStorableItemOne">The audit trail entry one (the latest one).</param>
        /// <param name="auditStorableItemTwo">The audit trail entry two (the earliest one).</param>
        /// <returns>The comparison result (see description above).</returns>
        public static int CompareAuditTrailEntriesByTimeStampNewestFirst(IAuditStorableItem auditStorableItemOne, IAuditStorableItem auditStorableItemTwo)
        {
            return CompareAuditTrailEntriesByTimeStampOldestFirst(auditStorableItemTwo, auditStorableItemOne);
        }

    }
}
