using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.Resources;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  public class SecurityDesignerHelper
  {
    private readonly ILazy<ISecurityService> _securityService;

    public SecurityDesignerHelper()
      : this(ServiceContainerCF.GetServiceLazy<ISecurityService>())
    { }

    public SecurityDesignerHelper(ILazy<ISecurityService> securityService)
    {
      _securityService = securityService;
    }

    /// <summary>
    /// gets next system group enum (1, 2, 4, 8, ...) that is not present in the loaded group table
    /// </summary>
    /// <returns></returns>
    public SecurityGroups GetNextSecurityGroupsEnum()
    {
      // Walks single-bit flags upward from the first one (1) by doubling; the lower-bound check ends the
      // loop if the shift runs into the sign bit or wraps.
      for (SecurityGroups gr = SecurityGroups.Administrators; gr <= SecurityGroups.All && gr >= SecurityGroups.Administrators; gr = (SecurityGroups)((int)gr << 1))
      {
        if (GroupExists(gr) == false)
        {
          return gr;
        }
      }
      // Returned when every flag up to All is already used by a loaded group.
      return SecurityGroups.None; // get out
    }

    /// <summary>
    /// Compares whole flag values, so a group holding combined flags does not mark its single bits
    /// as used.
    /// </summary>
    private bool GroupExists(SecurityGroups group)
    {
      foreach (ISecurityGroup sgr in _securityService.Value.Groups)
      {
        if (sgr.Group == group)
        {
          return true;
        }
      }
      return false;
    }
  }
}
