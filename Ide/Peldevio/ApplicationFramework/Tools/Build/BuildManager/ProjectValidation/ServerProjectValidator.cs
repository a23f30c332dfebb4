/*
 * Validator for server projects that supplies helpers for subclasses: finding a component's root
 * object by type name, checking whether the CE target is active, and reporting weak or empty
 * passwords as compiler errors. Its own Validate accepts every project by returning true. Its four
 * services are lazily resolved, while the base services come from the base parameterless
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements;
using Peldevio.ApplicationFramework.Tools.Security;

namespace Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation
{
  public class ServerProjectValidator : ProjectValidatorBase
  {
    protected readonly ILazy<IProjectManager> m_ProjectManager;
    protected readonly ILazy<IProjectItemFinder> m_ProjectItemFinder;
    protected readonly ILazy<ITargetService> m_TargetService;
    protected readonly ILazy<IFeatureSecurityServiceIde> m_FeatureSecurityServiceIde;

    public ServerProjectValidator()
      : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(),
             ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
             ServiceContainerCF.GetServiceLazy<ITargetService>(),
             ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
    {
    }

    /// <summary>
    /// This overload chains to the base parameterless constructor, so the base services still come
    /// from ServiceContainerCF even when these four are injected, and no null checks are done here.
    /// </summary>
    public ServerProjectValidator(ILazy<IProjectManager> projectManager, ILazy<IProjectItemFinder> projectItemFinder,
                                  ILazy<ITargetService> targetService, ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
    {
      m_ProjectManager = projectManager;
      m_ProjectItemFinder = projectItemFinder;
      m_TargetService = targetService;
      m_FeatureSecurityServiceIde = featureSecurityServiceIde;
    }

    protected object GetRootComponent(string componentTypeName)
    {
      // Type.GetType resolves the name against the calling assembly and mscorlib unless it is
      // assembly-qualified, and returns null when the type is not found.
      IList<IDesignerProjectItem> projectItems = m_ProjectItemFinder.Value.GetProjectItems(Type.GetType(componentTypeName));
      // Only the first matching project item is used; an empty list yields null instead of an
      // exception.
      IProjectItem projectItem = (!(projectItems.Count < 1) ? projectItems[0] : null);
      if (projectItem == null)
      {
        return (object) null;
      }
      return projectItem.ContainedObject;
    }

    protected bool IsCe
    {
      get
      {
        // Resolves the target service and reads the current target on every access, so the answer
        // follows target changes.
        return m_TargetService.Value.CurrentTarget.Id == TargetIdConst.PocketCE;
      }
    }

    protected void ValidatePassword(string componentName, string passwordLabel, string password, bool showPasswordLabelWhenEmpty = false)
    {
      // An empty or null password is still rated first; an error is added only when that strength
      // is judged insufficient, so nothing is reported for a sufficient password.
      PasswordStrength strength = PasswordValidator.Instance.GetStrength(password);
      if (!PasswordValidator.Instance.IsStrengthSufficient(strength))
      {
        AddErrorAboutPasswordForCompiler(strength.DisplayName(), componentName, passwordLabel, password, showPasswordLabelWhenEmpty);
      }
    }

    private void AddErrorAboutPasswordForCompiler(string passwordStrengthDisplayName, string componentName, string passwordLabel,
                                                  string password, bool showPasswordLabelWhenEmpty)
    {
      // A non-empty password gets the invalid-strength text, which shows a masked placeholder instead of the password.
      // An empty or null one gets the no-password text, with the label only when
      // showPasswordLabelWhenEmpty is set.
      string message = (!String.IsNullOrEmpty(password)
                          ? String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Password_Invalid, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Warning, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.PasswordStrength, passwordStrengthDisplayName, componentName, passwordLabel, "********")
                          : (!showPasswordLabelWhenEmpty
                               ? String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Password_NoPassword_Generic, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Warning, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Password_NoPassword, componentName)
                               : String.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Password_NoPassword, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Warning, Peldevio.ApplicationFramework.Resources.Texts.TextsIde.Password_NoPassword, componentName, passwordLabel)));
      // The message goes to the error list through the base ErrorListService, so the error-list
      // service is resolved on the first weak password.
      ErrorListService.AddNewCompilerError(message, true);
    }

    /// <summary>
    /// Accepts the project without any checks; the helpers above do nothing unless code calls them.
    /// </summary>
    public override bool Validate()
    {
      return true;
    }
  }
}
