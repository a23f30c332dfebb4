/*
 * Rewrites project, XAML and designer XML documents so that iDrive control and designer type names
 * are replaced with types resolved from the customer extensions assembly. Each of the three
 * overrides forwards its document to one private pass. The project pass replaces the RelativePath
 * of the matching iDrive manager page configuration. The XAML pass drops the presentation
 * namespace attribute, then uses base-class helpers to add a namespace and rename elements. The
 * designer pass rewrites option type attributes beneath a category typed as the iDrive manager.
 * Type lookups use throwOnError, so a type that cannot be loaded raises an exception instead of
 * producing false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters;

[XmlConverterVersion("2.6.1")]
internal class XamlIDriveConverter : XamlConverter
{
    public const string ObjectName = "Object";

    public const string IDriveManagerTypeName = "iDrive.iDriveControl.iDriveManager";

    public const string IDriveControlNamespace = "iDrive.iDriveControl";

    public const string IDriveControlName = "iDriveControl";

    public const string IDriveManagerName = "iDriveManager";

    public const string IDriveItemsName = "iDriveItems";

    public const string IDriveItemName = "iDriveItem";

    public const string DesignerTypeName = "DesignerTypeName";

    public const string IDriveXmlNamespace = "clr-namespace:iDrive.iDriveControl;assembly=iDriveControl";

    public const string IDriveManagerDesignerTypeName = "Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveManager, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null";

    public const string IDriveControlTypeName = "Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Control.iDriveControl, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null";

    public const string IDriveItemDesignerTypeName = "Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveItem, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null";

    /// <summary>
    /// The string argument is ignored; only the document is passed on.
    /// </summary>
    protected override bool ConvertProject(string a, XDocument b)
    {
        return ConvertProjectFile(b);
    }

    protected override bool ConvertXaml(XDocument a)
    {
        return ConvertXamlFile(a);
    }

    protected override bool ConvertDesigner(string a, XDocument b)
    {
        return ConvertDesignerFile(b);
    }

    private bool ConvertProjectFile(XDocument projectDocument)
    {
        // The query is lazy, so it is evaluated once by Any and again by Single. Configurations
        // without a RelativePath attribute are dropped through the null-coalescing false.
        IEnumerable<XElement> pageDefinitions = projectDocument.Descendants("ProjectConfiguration")
            .Select(o => new
            {
                PageDefinition = o,
                Xaml = o.Attribute("RelativePath")
            })
            .Where(o => o.Xaml?.Value.Contains("PageConfigurations.vendor.GameCore.iDrive.Shell.iDriveManager.xaml") ?? false)
            .Select(o => o.PageDefinition);
        if (!pageDefinitions.Any())
        {
            return false;
        }

        // No match has already returned false, so this throws only when two or more configurations
        // match.
        XElement pageDefinition = pageDefinitions.Single();
        XAttribute relativePathAttribute = pageDefinition.Attribute("RelativePath");
        Type type = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveManager, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
        // The XAML path is overwritten with the resolved type's assembly-qualified name.
        relativePathAttribute.SetValue(type.AssemblyQualifiedName);
        return true;
    }

    private bool ConvertXamlFile(XDocument xamlDocument)
    {
        string ns_PREFIX = default(string);
        Type type = default(Type);
        bool namespaceRemoved = false;
        // The loop breaks right after the first removal, so the attribute sequence is not iterated
        // further once it has been changed.
        foreach (XAttribute attribute in xamlDocument.Root.Attributes())
        {
            if (attribute.Value.Contains("http://schemas.microsoft.com/winfx/2006/xaml/presentation"))
            {
                attribute.Remove();
                namespaceRemoved = true;
                break;
            }
        }

        // A document without that namespace is left untouched but still reported as converted.
        if (!namespaceRemoved)
        {
            return true;
        }

        IEnumerable<XElement> descendants = xamlDocument.Descendants();
        // Descendants excludes the root, so a document holding only a root element skips the
        // namespace and rename steps.
        if (descendants.Count() > 0)
        {
            type = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Control.iDriveControl, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
            // The prefix returned here is the text matched against element local names below.
            AddNamespace(xamlDocument, type, out ns_PREFIX, out var namepace_NAME);
            // The lazy descendants sequence is enumerated again here, after AddNamespace has run.
            foreach (XElement item in descendants)
            {
                if (item.Name.LocalName.Contains(ns_PREFIX))
                {
                    RenameElement(item, ns_PREFIX, item.Name.LocalName);
                }
            }
        }

        return true;
    }

    private bool ConvertDesignerFile(XDocument designerDocument)
    {
        // Only a direct child of the root is checked. A missing category, or one whose type does
        // not mention the iDrive manager, returns false.
        XElement categoryElement = designerDocument.Root.Element("Element_Category");
        if (categoryElement != null)
        {
            XAttribute typeAttribute = categoryElement.Attribute(XmlConverterManager.TypeAttributeName);
            if (typeAttribute != null && typeAttribute.Value.Contains("iDrive.iDriveControl.iDriveManager"))
            {
                return ConvertDesignerCategory(designerDocument);
            }
        }

        return false;
    }

    private bool ConvertDesignerCategory(XDocument designerDocument)
    {
        XElement optionElement = designerDocument.Root.Element("Element_Option");
        // A matching category with no option element counts as converted.
        if (optionElement == null)
        {
            return true;
        }

        XAttribute typeAttribute = optionElement.Attribute(XmlConverterManager.TypeAttributeName);
        // An option of any other type returns false without changing the document.
        if (typeAttribute == null || !typeAttribute.Value.Contains("iDrive.iDriveControl.iDriveItem"))
        {
            return false;
        }

        Type type = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveItem, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
        typeAttribute.SetValue(type.AssemblyQualifiedName);

        // Selects Element_Option elements at any depth under each menu items parameter.
        IEnumerable<XElement> menuItemOptions = designerDocument.Descendants("Parameter_UserOperationSystemMenuItems").Descendants("Element_Option");
        bool menuItemRewritten = false;
        Type menuItemType = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveItem, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
        foreach (XElement current in menuItemOptions)
        {
            // This tests each option's first attribute, whatever its name, rather than the named
            // type attribute.
            if (current.FirstAttribute.Value.Contains("iDrive.iDriveControl.iDriveItem"))
            {
                current.FirstAttribute.SetValue(menuItemType.AssemblyQualifiedName);
                menuItemRewritten = true;
            }
        }

        // The result reflects only menu items. For example, a category whose option is rewritten
        // above but which has no matching menu item options returns false even though the document
        // was changed.
        return menuItemRewritten;
    }
}
