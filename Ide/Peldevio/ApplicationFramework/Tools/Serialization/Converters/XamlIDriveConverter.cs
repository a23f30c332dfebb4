using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters;

/// <summary>
/// Rewrites project, screen and designer files that still refer to the iDrive types so that they
/// point at the extension types.
/// </summary>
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

    private bool ConvertProjectFile(XDocument a)
    {
        // Matches on a substring of RelativePath, so any path containing the iDriveManager screen
        // file name qualifies.
        IEnumerable<XElement> val = a.Descendants("ProjectConfiguration")
            .Select(o => new
            {
                PageDefinition = o,
                Xaml = o.Attribute("RelativePath")
            })
            .Where(o => o.Xaml?.Value.Contains("PageConfigurations.vendor.GameCore.iDrive.Shell.iDriveManager.xaml") ?? false)
            .Select(o => o.PageDefinition);
        if (!val.Any())
        {
            return false;
        }

        // Single throws if more than one configuration entry matches. Callers must expect an
        // exception rather than a false result.
        XElement item = val.Single();
        XAttribute val2 = item.Attribute("RelativePath");
        // throwOnError makes a type that cannot be resolved fail the conversion with an exception
        // instead of writing a null name.
        Type type = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveManager, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
        val2.SetValue(type.AssemblyQualifiedName);
        return true;
    }

    private bool ConvertXamlFile(XDocument a)
    {
        string ns_PREFIX = default(string);
        Type type = default(Type);
        bool namespaceRemoved = false;
        // Stops at the first matching attribute, so only one declaration is removed. The loop does
        // not continue after the collection has changed.
        foreach (XAttribute val in a.Root.Attributes())
        {
            if (val.Value.Contains("http://schemas.microsoft.com/winfx/2006/xaml/presentation"))
            {
                val.Remove();
                namespaceRemoved = true;
                break;
            }
        }

        // A screen without the presentation namespace is left unchanged but is still reported as
        // converted.
        if (!namespaceRemoved)
        {
            return true;
        }

        IEnumerable<XElement> descendants = a.Descendants();
        // Descendants excludes the root, so a document with only a root element gets no new
        // namespace.
        if (descendants.Count() > 0)
        {
            type = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Control.iDriveControl, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
            AddNamespace(a, type, out ns_PREFIX, out var namepace_NAME);
            foreach (XElement item in descendants)
            {
                // This is a substring test on the local name, so any element whose name contains
                // the prefix is renamed.
                if (item.Name.LocalName.Contains(ns_PREFIX))
                {
                    RenameElement(item, ns_PREFIX, item.Name.LocalName);
                }
            }
        }

        return true;
    }

    private bool ConvertDesignerFile(XDocument a)
    {
        XElement val = a.Root.Element("Element_Category");
        XElement val2;
        // Only a root category whose type mentions iDriveManager is handled. Every other designer
        // file reports no change.
        if ((val2 = val) != null)
        {
            XAttribute val3 = val2.Attribute(XmlConverterManager.TypeAttributeName);
            if (val3 != null && val3.Value.Contains("iDrive.iDriveControl.iDriveManager"))
            {
                return ConvertDesignerCategory(a);
            }
        }

        return false;
    }

    private bool ConvertDesignerCategory(XDocument arg)
    {
        XElement val = arg.Root.Element("Element_Option");
        XElement val2;
        // A category with no option element counts as converted even though nothing was rewritten.
        if ((val2 = val) == null)
        {
            return true;
        }

        XAttribute val3 = val2.Attribute(XmlConverterManager.TypeAttributeName);
        if (val3 == null || !val3.Value.Contains("iDrive.iDriveControl.iDriveItem"))
        {
            return false;
        }

        Type type = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveItem, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
        val3.SetValue(type.AssemblyQualifiedName);

        // Only options nested under Parameter_UserOperationSystemMenuItems are rewritten here.
        IEnumerable<XElement> val4 = arg.Descendants("Parameter_UserOperationSystemMenuItems").Descendants("Element_Option");
        bool flag = false;
        Type type2 = Type.GetType("Peldevio.ApplicationFramework.CustomerExtensions.Quaneto.iDrive.Designer.iDriveItem, Extensions, Version=*.*.*.*, Culture=neutral, PublicKeyToken=null", throwOnError: true);
        foreach (XElement current in val4)
        {
            // Only the first attribute of each option is checked and replaced.
            if (current.FirstAttribute.Value.Contains("iDrive.iDriveControl.iDriveItem"))
            {
                current.FirstAttribute.SetValue(type2.AssemblyQualifiedName);
                flag = true;
            }
        }

        // Returns true only if at least one menu item was rewritten, even though the root option
        // was already changed above.
        return flag;
    }
}
