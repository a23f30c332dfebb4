/*
 * Registers dynamic text ID cross references through a MEF export. It maps the dynamic item type
 * for XML storage, uses the text ID category name and creates a DynamicTextIdCrossReferenceFinder
 * for designer project items. Rebinding and unpersisted validation are reported as unsupported.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.CrossReference
{
  [Export(typeof(ICrossReferenceProvider))]
  public sealed class DynamicTextIdCrossReferenceProvider : ICrossReferenceProvider
  {
    public IEnumerable<XmlStorageMapping> AdditionalXmlStorageMapping
    {
      get
      {
        yield return new XmlStorageMapping(typeof(DynamicTextIDCrossReferenceItem));
      }
    }

    public string CategoryName
    {
      get { return TextIdIdentifiers.CategoryName; }
    }

    public bool SupportsFinding
    {
      get { return true; }
    }

    public bool SupportsRebinding
    {
      get { return false; }
    }

    public bool SupportsUnpersistedValidation
    {
      get { return false; }
    }

    public ICrossReferenceRebinder CreateCrossReferenceRebinder()
    {
      // Callers are expected to check SupportsRebinding, which is false, before calling this.
      throw new NotSupportedException();
    }

    public ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature itemSource)
    {
      // A new finder is returned on each call, and the item source is not inspected here.
      return new DynamicTextIdCrossReferenceFinder();
    }

    public bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature itemSource)
    {
      return itemSource is Interfaces.IDesignerProjectItem;
    }
  }
}
