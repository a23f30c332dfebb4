/*
 * Feature type whose enabled state the caller supplies; the first base constructor argument is
 * always false.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature;

public class ShowDomainLoginConfigurationWizardActionFeature : Common.Features.Feature
{
  public ShowDomainLoginConfigurationWizardActionFeature(bool isEnabled) : base(false, isEnabled) { }
}
