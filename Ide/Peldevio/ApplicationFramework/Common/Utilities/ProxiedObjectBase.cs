using System;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Base of the objects other than root components that a <see cref="PeldevioRealProxyBase"/>
    /// may stand in front of.
    /// </summary>
    public abstract class ProxiedObjectBase : MarshalByRefObject
    {
    }
}
