/*
 * Feature type whose enabled state comes from the caller; the base's first argument is fixed
 * false.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

public class ExportUserAccountsActionFeature : Common.Features.Feature
{
  public ExportUserAccountsActionFeature(bool isEnabled) : base(false, isEnabled) { }
}
