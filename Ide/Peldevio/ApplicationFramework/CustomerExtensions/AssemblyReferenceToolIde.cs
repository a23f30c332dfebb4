/*
 * Tells the tool framework which assemblies to reference for a given build target.
 */
using Peldevio.ApplicationFramework.Common.Tools;
using Core.Api.DI;
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.CustomerExtensions
{
  [PeldevioTool]
  public sealed class AssemblyReferenceToolIde : ToolBaseIde
  {
    protected override string[] GetReferencedAssemblies(TargetPlatform buildTarget)
    {
      // Windows builds get CommonIde as well as ExtensionsIde; every other target gets
      // ExtensionsIde alone.
      if (buildTarget == TargetPlatform.Windows)
        return new string[2] { "ExtensionsIde", "CommonIde" };
      else
        return new string[1] { "ExtensionsIde" };
    }
  }
}
