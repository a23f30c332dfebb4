/*
 * Contract for updating component visibility from a user's security extenders.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  public interface IVisibilityUpdater
  {
    /// <summary>
    /// Same arguments as Update, but the name says the update is invoked rather than run directly.
    /// </summary>
    void UpdateWithInvoke(ISecurityUser user, Dictionary<Component, ISecurityExtenderCF> securityExtenders, VisibilityModes visibilityOnAccessDenied);
    void Update(ISecurityUser user, Dictionary<Component, ISecurityExtenderCF> securityExtenders, VisibilityModes visibilityOnAccessDenied);
    /// <summary>
    /// This overload also takes a root object to start the update from.
    /// </summary>
    void Update(object rootObject, ISecurityUser user, Dictionary<Component, ISecurityExtenderCF> securityExtenders, VisibilityModes visibilityOnAccessDenied);
  }
}
