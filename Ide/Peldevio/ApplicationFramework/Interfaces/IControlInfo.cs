/*
 * Type info for a toolbox control, adding its metadata, group name and creation type.
 */
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IControlInfo : ITypeInfo
    {
        IControlMetadata Metadata { get; }
        string GroupName { get; }
        Type CreateType { get; }
    }
}
