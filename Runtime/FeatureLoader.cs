/*
 * Builds a list of feature instances from Features.xml in the application's startup directory,
 * once, when constructed. A Feature element is instantiated through its type's parameterless
 * constructor only when it has both a Type and an Assembly attribute. A missing file leaves the
 * list empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Core.Api.Application;
using Core.Api.Feature;
using Core.Api.Service;

internal sealed class FeatureLoader
{
  private readonly IList<IFeature> registry;
  private readonly ICoreApplication coreApplicationService;

  public FeatureLoader()
  {
    this.coreApplicationService = ServiceContainerCF.GetService<ICoreApplication>();
    this.registry = new List<IFeature>();

    this.CreateFromConfiguration();
  }

  public IEnumerable<IFeature> Features
  {
    get
    {
      return this.registry;
    }
  }

  string GetConfigFile()
  {
    return Path.Combine(this.coreApplicationService.StartupPath, "Features.xml");
  }

  private void CreateFromConfiguration()
  {
    if (!File.Exists(this.GetConfigFile()))
    {
      return;
    }

    var doc = new XmlDocument();
    // Clearing the resolver stops the parser from fetching external DTDs or entities referenced by
    // the file.
    doc.XmlResolver = null;
    doc.Load(this.GetConfigFile());

    foreach (XmlNode encryptelem in doc.GetElementsByTagName("Feature"))
    {
      var att = encryptelem.Attributes["Type"];

      if (att != null)
      {
        var att2 = encryptelem.Attributes["Assembly"];

        if (att2 != null)
        {
          string typename = att.Value;
          // Elements lacking either attribute are skipped; an object that is not an IFeature is
          // added as null.
          var item = Activator.CreateInstance(Assembly.Load(att2.Value).GetType(typename)) as IFeature;

         this.registry.Add(item);
        }
      }
    }
  }
}
