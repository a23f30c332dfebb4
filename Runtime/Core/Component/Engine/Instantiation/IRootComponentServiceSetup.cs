/*
 * Adds the setup calls to the root component service: load root components for a generated
 * namespace and a list of names, then start and stop them.
 */
#region using directive

using System.Collections.Generic;

using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;

#endregion using directive

namespace Core.Component.Engine.Instantiation
{
    public interface IRootComponentServiceSetup : IRootComponentService
    {
        IEnumerable<RootComponent> LoadConfig(string generatedNamespace, string[] names);
        void Start();
        void Stop();
    }
}

/* IRootComponentServiceSetup.cs */
