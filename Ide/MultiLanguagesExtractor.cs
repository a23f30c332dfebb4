/*
 * Reads and edits multi-language XML for the multi-language merge commands. Attribute names come
 * from TextIDResourceItem property names. Items are classified by the .NET type named in their
 * XAML x:Type attribute, and each kind gets its own identity string. AddItemsToGroup appends items
 * to a named group and first creates that group under the single List/Group element when it is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.MultiLanguages;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;

[Export(typeof(IMultiLanguagesExtractor))]
internal class MultiLanguagesExtractor : XmlExtractorBase, IMultiLanguagesExtractor
{
    [ImportingConstructor]
    public MultiLanguagesExtractor(IXmlExtensionIdentifierProvider identifyer)
        : base(identifyer)
    {
    }

    public static string IdAttributeName
    {
        get { return TextIDResourceItem.IdPropertyName; }
    }

    public static string LanguageAttributeName
    {
        get { return TextIDResourceItem.LanguageCultureNamePropertyName; }
    }

    /// <summary>
    /// This returns the same attribute name as IdAttributeName.
    /// </summary>
    public static string KeyAttributeName
    {
        get { return TextIDResourceItem.IdPropertyName; }
    }

    public static string ValueAttributeName
    {
        get { return TextIDResourceItem.DescriptionPropertyName; }
    }

    public bool IsExtensionElement(XElement element)
    {
        return XmlExtensionIdentifyer.IsExtensionElement(element);
    }

    public IEnumerable<XElement> GetGroupItems(XDocument document, string groupName)
    {
        // Descendants matches groups of this name at any depth, so items from every such group are
        // returned together.
        return document.Descendants(groupName).Elements("Item");
    }

    public string GetItemName(XElement item)
    {
        // The order of checks matters: a text ID yields its Id, a language yields its language
        // collection attribute, and anything else yields a composite name. For example, culture
        // "de-DE", Id "Title" and Description "Main" give "de-DE.Title.Main".
        if (IsTextId(item))
        {
            return item.Attribute(IdAttributeName).Value;
        }

        if (IsLanguage(item))
        {
            return item.Attribute(MultiLanguageServer.LanguageCollectionPropertyName).Value;
        }

        return item.Attribute(LanguageAttributeName)
                   .Value + "." + item.Attribute(KeyAttributeName).Value + "." +
               item.Attribute(ValueAttributeName).Value;
    }

    public void AddItemsToGroup(XDocument document, String groupName, IEnumerable<XElement> groupItems)
    {
        // SingleOrDefault throws when more than one group has this name, and returns null when
        // there is none.
        var group = document.Descendants(groupName).SingleOrDefault();
        if (group == null)
        {
            // Single throws unless the document has exactly one Group element directly under a
            // List element.
            XElement parentGroup = document.Descendants("List").Elements("Group").Single();
            group = new XElement(groupName);
            parentGroup.Add(group);

            // This re-query finds the group that was just added, which is now the only one with
            // that name.
            group = document.Descendants(groupName).Single();
        }

        // LINQ to XML adds each element of the sequence. Elements that already have a parent are
        // cloned rather than moved.
        group.Add(groupItems);
    }

    public bool IsTextId(XElement element)
    {
        return DerivesFromTextIdResourceItem(element, typeof (TextIDResourceItem));
    }

    public bool IsLanguage(XElement item)
    {
        return DerivesFromTextIdResourceItem(item, typeof (LanguageInfo));
    }

    private bool DerivesFromTextIdResourceItem(XElement element, Type baseType)
    {
        XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml";
        // Type.GetType returns null for a type name it cannot resolve, and IsAssignableFrom(null)
        // is false. Such items therefore count as neither text IDs nor languages.
        var elementResourceItemType = Type.GetType(element.Attribute(ns + "Type").Value);

        return baseType.IsAssignableFrom(elementResourceItemType);
    }
}
