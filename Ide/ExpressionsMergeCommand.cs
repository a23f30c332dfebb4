/*
 * Merge command in the expressions family that specializes XmlBasicCommand. It names the
 * collection property "Expressions", takes the item element name from a localized resource text,
 * and lists Description as its only non-conflicting attribute. It is exported under
 * IExpressionsCommand, which is the family ExpressionsMerger requests from the command provider.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Expressions;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

[ExportMergeCommand(typeof(IMergeCommand), typeof(ExpressionsMergeCommand), typeof(IExpressionsCommand))]
internal class ExpressionsMergeCommand : XmlBasicCommand, IExpressionsCommand
{
    private static readonly string ExpressionsCollection = "Expressions";

    public static string ExpressionsCollectionName
    {
        get { return ExpressionsCollection; }
    }

    [ImportingConstructor]
    public ExpressionsMergeCommand(IXmlBasicExtractor extractor, IExpressionsSettings settings)
        : base(extractor, settings)
    {
    }

    /// <summary>
    /// Each read builds a new list containing only Description. The Lazy wrapper defers the
    /// string-to-XName conversion until a caller reads Value.
    /// </summary>
    protected override IList<Lazy<XName>> NonConflictingAttributes
    {
        get
        {
            return new List<Lazy<XName>>
            {
                new Lazy<XName>(() => "Description")
            };
        }
    }

    protected override string CollectionPropertyName
    {
        get { return ExpressionsCollectionName; }
    }

    /// <summary>
    /// This element name comes from the resource texts rather than a literal, so it follows the
    /// resource value.
    /// </summary>
    protected override string IXElementName
    {
        get { return ProjectMergeTextsIde.MergeXml_ExpressionsIXElement; }
    }
}
