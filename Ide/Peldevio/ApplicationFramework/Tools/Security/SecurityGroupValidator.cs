using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  /// <summary>
  /// Validates the security group names that are referenced in the project against the groups of the security service.
  /// This class checks the consistency of cross references in the SecurityArea.  
  /// </summary>
  [Export(typeof(IProjectValidator))]
  internal class SecurityGroupValidator : ProjectValidatorBase
  {

    private readonly ILazy<ICrossReferenceService> _crossReferenceService;
    private readonly ILazy<ISecurityServiceCF> _securityService;


    /// <summary>
    /// Exported constructor
    /// </summary>
    public SecurityGroupValidator() : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceService>(), 
      ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>())
    {
    }

    /// <summary>
    /// Unit Test Constructor
    /// </summary>
    /// <param name="crossReferenceService">Cross Reference Service</param>
    /// <param name="securityService">Security Service</param>
    public SecurityGroupValidator(ILazy<ICrossReferenceService> crossReferenceService, ILazy<ISecurityServiceCF> securityService)
    {
      _crossReferenceService = crossReferenceService;
      _securityService = securityService;
    }

    /// <summary>
    /// Unit Test Constructor
    /// </summary>
    /// <param name="crossReferenceService">Cross Reference Service</param>
    /// <param name="securityService">Security Service</param>
    /// <param name="errorListService">ErrorListService</param>
    public SecurityGroupValidator(ILazy<ICrossReferenceService> crossReferenceService, ILazy<ISecurityServiceCF> securityService, ILazy<IErrorListService> errorListService) : base(errorListService)
    {
      _crossReferenceService = crossReferenceService;
      _securityService = securityService;
    }

    public override bool Validate()
    {
      // get cross references
      IEnumerable<ICrossReferenceItem> crossReferences = _crossReferenceService.Value.GetReferences<ICrossReferenceItem>(BuildManagerConstants.SecurityAreaId);

      // Group names compare case-insensitively, so a reference to "operators" matches a group
      // named "Operators".
      HashSet<string> groupNames = new HashSet<string>(_securityService.Value.Groups.Select(g => g.GroupName), StringComparer.OrdinalIgnoreCase);

      bool isValid = true;

      // Each reference is checked independently, so every broken reference adds its own error
      // instead of stopping at the first.
      foreach(ICrossReferenceItem crossReference in crossReferences)
      {
        // cross reference string is stored as source full name
        string crossReferenceString = crossReference.SourceFullName ?? String.Empty;

        // each cross reference contains 0 to n comma separated group names
        string[] securityGroupNames = crossReferenceString.Split(new[] { Constants.CrossReferenceSeperator }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();

        // One unknown name is enough to fail the whole reference; the message names the reference
        // through its summary text, not the missing group.
        if (securityGroupNames.Where(name => groupNames.Contains(name) == false).ToList().Count > 0)
        {
          isValid = false;
          AddErrorMessage(crossReference, c => string.Format(Peldevio.ApplicationFramework.Resources.Texts.TextsIde.TheReferenceCouldNotBeFound, c.SummaryText));
        }
      }

      return isValid;
    }

    /// <summary>
    /// The formatter receives the reference, so callers choose which of its fields goes into the
    /// message.
    /// </summary>
    private void AddErrorMessage(ICrossReferenceItem ireference, System.Func<ICrossReferenceItem, string> messageFormatter)
    {
      string errorMessage = messageFormatter(ireference);
      ErrorListService.AddNewCompilerError(errorMessage, false);
    }
  }
}
