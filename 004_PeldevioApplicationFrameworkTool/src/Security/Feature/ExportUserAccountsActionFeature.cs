using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

public class ExportUserAccountsActionFeature : Feature
{
  public ExportUserAccountsActionFeature(bool isEnabled) : base(false, isEnabled) { }
}
