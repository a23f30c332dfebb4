using System;

namespace Core.Component.Engine.Design
{
    /// <summary>
    /// An object the IDE hands out only through a proxy (a designer host behind its designer
    /// item), so the proxy can always reach the item's current object.
    /// </summary>
    public abstract class ProxiedObjectBase : MarshalByRefObject
    {
    }
}
