using Core.Api.Tools;
using Peldevio.ApplicationFramework.Tools.Storage;

namespace Peldevio.ApplicationFramework.Tools.NonVolatile
{
  /// <summary>
  /// The tool to manage non volatile data.
  /// </summary>
  [DependentUponAttribute(typeof(StorageClientTool))]
  public sealed class NonVolatileTool : NonVolatileToolCF
  {

  }
}
