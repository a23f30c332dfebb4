/*
 * Reads and sets, per component, the required security groups and the visibility mode used when
 * access is denied.
 */
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISecurityExtenderCF
    {
        SecurityGroups GetSecurityGroups(IComponent component);
        VisibilityModes GetVisibilityMode(IComponent component);
        void SetSecurityGroupsRequired(IComponent component, SecurityGroups value);
        void SetVisibilityOnAccessDenied(IComponent component, VisibilityModes value);
    }
}
