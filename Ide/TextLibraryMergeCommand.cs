/*
 * Adapts the basic XML merge to the text library. It gives XmlBasicCommand a collection property
 * name, a list of non-conflicting attributes and an IXElement name taken from a resource. It is
 * exported in the IXmlMergeCommand family that MessageLibraryMerger requests, and it imports the
 * same ITextLibrarySettings type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;

using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.TextLibrary;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

[ExportMergeCommand(typeof(IMergeCommand), typeof(TextLibraryMergeCommand), typeof(IXmlMergeCommand))]
internal class TextLibraryMergeCommand : XmlBasicCommand, IXmlMergeCommand
{
    private static readonly string collectionPropertyName = "Elements" /* Do not localize */;

    [ImportingConstructor]
    public TextLibraryMergeCommand(
        IXmlBasicExtractor xmlBasicExtractor,
        ITextLibrarySettings xmlBasicSettings)
        : base(xmlBasicExtractor, xmlBasicSettings)
    {
    }

    /// <summary>
    /// Static access to the collection key, so other code can use the same name without an
    /// instance.
    /// </summary>
    public static string CollectionElementKey
    {
        get
        {
            return collectionPropertyName;
        }
    }

    protected override IList<Lazy<XName>> NonConflictingAttributes
    {
        get
        {
            // A new list and a new Lazy are built on every get, so a caller can change the
            // returned list without affecting later calls. XML names are case-sensitive: this is
            // lowercase name in the Peldevio namespace, not the Name attribute that
            // ControllersExtractor reads.
            var nonConflictingAttributes = new[]
                                               {
                                                   new Lazy<XName>(
                                                       () => XmlNamespaces.Peldevio + "name" /* Do not localize */),
                                               };
            return new List<Lazy<XName>>(nonConflictingAttributes);
        }
    }

    protected override string CollectionPropertyName
    {
        get
        {
            return CollectionElementKey;
        }
    }

    protected override string IXElementName
    {
        get
        {
            // Looked up on each get, so it follows the resource for the current culture.
            return ProjectMergeTextsIde.MergeXml_TextLibraryIXElement;
        }
    }
}
