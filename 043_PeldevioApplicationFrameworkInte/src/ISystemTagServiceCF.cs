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
        void UpdateSystemTags(ISystemTagInfo systemTagInfo, VariantValue newValue);

        /// <summary>
        /// This returns a sequence because several system data items can share one system tag info.
        /// </summary>
        IEnumerable<ISystemDataItem> GetSystemDataItems(ISystemTagInfo systemTagInfo);

        void Run();

        event EventHandler Ready;
    }
}
