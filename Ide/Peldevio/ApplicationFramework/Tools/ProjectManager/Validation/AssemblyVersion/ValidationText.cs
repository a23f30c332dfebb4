namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Validation.AssemblyVersion
{
    /// <summary>
    /// Log formats of the assembly version check; no code shows their text, each stands as its own name.
    /// </summary>
    internal static class ValidationText
    {
        public const string OwnAssembliesCount = "OwnAssembliesCount";

        public const string UsedRuntimeAssembliesCount = "UsedRuntimeAssembliesCount";
    }
}
