/*
 * Registry of system tag descriptions built on ISystemTagServiceCF. Tags are registered,
 * unregistered and checked, target-dependent tags are checked per terminal and name, and each tag
 * can produce a data item and a default name.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISystemTagServiceIde : ISystemTagServiceCF
    {
        void Register(ISystemTagInfo systemTagInfo);
        void RegisterTargetDependent(ITargetDependentSystemTag systemTag);
        void UnRegister(ISystemTagInfo systemTagInfo);
        bool IsRegistered(ISystemTagInfo systemTagInfo);
        bool IsTargetDependentSystemTagSupported(ITerminal terminalDescription, string name);
        IEnumerable<ISystemTagInfo> SystemTagInfos { get; }
        void UpdateInitialValues(ISystemTagInfo systemTagInfo);
        ISystemDataItem CreateSystemDataItem(ISystemTagInfo systemTagInfo);
        string DefaultName(ISystemTagInfo systemTagInfo);
    }
}
