using System.Reflection;

namespace Core.Engine.DI.Configuration
{
    /// <summary>
    /// Picks the assemblies of a module folder that go into the composition (named by a module configuration's
    /// FilterType).
    /// </summary>
    public interface IModuleFilter
    {
        bool IsMatch(AssemblyName assemblyName);
    }
}
