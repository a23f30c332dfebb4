/*
 * Wraps a collection of module entries that starts empty and cannot be replaced from outside.
 */
using System.Collections.ObjectModel;

namespace Core.Engine.DI.Configuration
{
    public sealed class ModuleConfigurations
    {
        public ModuleConfigurations()
        {
            Configurations = new Collection<ModuleConfiguration>();
        }

        public Collection<ModuleConfiguration> Configurations { get; private set; }
    }
}
