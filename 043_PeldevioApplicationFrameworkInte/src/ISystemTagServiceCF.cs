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

        /// <summary>
        /// This returns a sequence because several system data items can share one system tag info.
        /// </summary>
        IEnumerable<ISystemDataItem> GetSystemDataItems(ISystemTagInfo systemTagInfo);

        void Run();

        event EventHandler Ready;

        void UpdateSystemTags(ISystemTagInfo systemTagInfo, VariantValue newValue, bool forceValueUpdate);

        void UpdateSystemTags(ISystemTagInfo systemTagInfo, Func<VariantValue> newValue, bool forceValueUpdate);
    }
}
