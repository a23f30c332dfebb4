/*
 * Feature type enabled per caller argument; first base constructor argument fixed false.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

public class ShowUsersDialogActionFeature : Common.Features.Feature
{
  public ShowUsersDialogActionFeature(bool isEnabled) : base(false, isEnabled) { }
}
