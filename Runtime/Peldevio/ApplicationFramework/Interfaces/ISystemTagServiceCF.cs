using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// EXTERNAL ACCESS IMPLEMENTED BY
    /// SystemTagServiceCF
    /// </summary>
    public interface ISystemTagServiceCF
    {
        void UpdateSystemTags(ISystemTagInfo systemTagInfo, VariantValue newValue, bool forceValueUpdate);

        /// <summary>
        /// The value is asked for only when a system tag of the info exists.
        /// </summary>
        void UpdateSystemTags(ISystemTagInfo systemTagInfo, Func<VariantValue> newValue, bool forceValueUpdate);

        /// <summary>
        /// This returns a sequence because several system data items can share one system tag info.
        /// </summary>
        IEnumerable<ISystemDataItem> GetSystemDataItems(ISystemTagInfo systemTagInfo);

        void Run();

        event EventHandler Ready;
    }
}
