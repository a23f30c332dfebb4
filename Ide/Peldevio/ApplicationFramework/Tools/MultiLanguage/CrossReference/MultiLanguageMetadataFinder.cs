/*
 * Produces project item metadata for a multi-language server. The first entry holds the total
 * number of languages. A second entry counts the languages per keyboard layout name and is added
 * only when there is at least one layout group. Targets that are not IMultiLanguageServer are
 * ignored, and the callback is never invoked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Interfaces = Peldevio.ApplicationFramework.Interfaces;
using PMCR = Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  internal class MultiLanguageMetadataFinder : PMCR.DesignerProjectItemMetadataFinder
  {
    public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature crossReferenceContainer,
                                                          object target,
                                                          Action<TTarget, string, TSource> callback)
    {
      var multiLanguageServer = target as Interfaces.IMultiLanguageServer;
      if (multiLanguageServer == null)
        return;

      // This first entry has a single detail, whose value is the language count written as a
      // string.
      crossReferenceContainer.AddReference(new PMCR.DesignerProjectItemMetadata
                                             {
                                               ItemName = Strings.ProjectItemMetadataName,
                                               Details = new List<PMCR.DesignerProjectItemMetadataDetail>
                                                           {
                                                             new PMCR.DesignerProjectItemMetadataDetail(Strings.ProjectItemMetadataTotalLanguagesName, multiLanguageServer.Languages.Count().ToString())
                                                           }
                                             });

      // Groups languages by keyboard layout name. For example, layouts en-US, de-DE, en-US give
      // two details: en-US with value 2, then de-DE with value 1. Groups keep the order in which
      // each key first appears.
      var inputLanguagesDetails = multiLanguageServer.Languages?.Select(i => i.KeyboardLayoutName).GroupBy(x => x).Select(g => new PMCR.DesignerProjectItemMetadataDetail()
      {
        Key = g.Key,
        Value = g.Count().ToString()
      }).ToList();

      var details =
        inputLanguagesDetails;
      // An empty language list yields no groups, so in that case only the total-count entry is
      // added.
      if (details != null && details.Any())
        crossReferenceContainer.AddReference(new PMCR.DesignerProjectItemMetadata
        {
          ItemName = Strings.KeyboardLayoutMetaData,
          Details = details
        });
    }
  }
}
