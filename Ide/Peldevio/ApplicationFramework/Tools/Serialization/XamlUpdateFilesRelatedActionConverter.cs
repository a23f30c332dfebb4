/*
 * Upgrades serialized action definitions in a XAML document by rewriting the parameter elements
 * nested under each ActionMethodInfo element from the Tools assembly. The attribute named by
 * XamlConverter.PositionKey picks a per-action converter. Browse, database, print and report
 * actions get a parameter renamed and retagged, Print Screen gets a Value swapped, and recipe and
 * log-copy actions gain or upgrade a storage parameter typed as ExportLocation. Most rewrites go
 * through Change_Method_Info_Parameters, whose ChangeElementParameters argument names the
 * attribute and value to match, the replacement, and a mode chosen by oldtype. Several converters
 * first look for the new shape and return false when they find it.
 */
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

namespace Peldevio.ApplicationFramework.Tools.Serialization;

/// <summary>Class XamlUpdateFilesRelatedActionConverter implements converter interface.</summary>
/// <seealso cref="Serialization.Conversion.Pipeline.Interfaces.IXamlConverter"/>
internal class XamlUpdateFilesRelatedActionConverter : IXamlConverter
{
    /// <summary>The xaml type name for action method info parameters</summary>
    private readonly XName XamlTypeName = XamlConverter.GetFullXamlTypeName("AttributesCF", "Peldevio.ApplicationFramework.Common.ActionMembers", "ActionMethodInfo.ActionParameterInfo");
    private const string ActionMethodInfoParameterInfo = "ActionMethodInfo.ActionParameterInfo";
    /// <summary>The New Type name for Action method info list</summary>
    private const string ActionMethodInfo = "ActionMethodInfo";
    /// <summary>The new type name action</summary>
    private const string Action = "Action";
    /// <summary>
    /// The namespace
    /// </summary>
    private const string Tools = "Peldevio.ApplicationFramework.Tools.Action";
    /// <summary>The namespace for type interfaces</summary>
    private const string interfaces = "clr-namespace:Peldevio.ApplicationFramework.Interfaces;assembly=Interfaces";
    /// <summary>The namespace for the action types</summary>
    private const string ToolsXmlNamespace = "clr-namespace:Peldevio.ApplicationFramework.Tools.Action;assembly=Tools";
    /// <summary>The assembly of the action types</summary>
    private const string ToolsAssembly = "Tools";

    /// <summary>action method info list parameter</summary>
    private const string ActionParameterInfoList = "ActionParameterInfoList";
    private const string ActionParameterInfo = "ActionParameterInfo";

    /// <summary>
    /// ParameterName given to the storage parameter that AddStorageParameter inserts.
    /// </summary>
    private const string alwaysShowStorageSelector = "alwaysShowStorageSelector";
    private const string AppData = "AppData";
    private const string Browse = "Browse";
    private const string CopyLogToUsbMemoryAction = "Copy Log To Usb Memory";
    private const string CopyLogToUsbMemory = "CopyLogToUsbMemory";
    private const string csvFileDirectory = "csvFileDirectory";
    private const string BackUpDatabases = "Back Up Databases";
    private const string DatabaseExport = "Database Export";
    private const string ExportRecipe = "Export Recipe";
    /// <summary>
    /// Name of the storage list used for recipes not stored on USB; it also makes the inserted
    /// parameter configurable.
    /// </summary>
    private const string DecideAtRuntime = "DecideAtRuntime";
    private const string exportDebugLogAction = "exportDebugLogAction";
    /// <summary>
    /// Assembly-qualified type string, used as the ParameterTypeString of inserted storage
    /// parameters and as the replacement type name when an old USB parameter is upgraded.
    /// </summary>
    private const string ExportLocation = "Peldevio.ApplicationFramework.Interfaces.ExportLocation, InterfacesCF, Culture=neutral, PublicKeyToken=null";
    private const string ExportUsers = "ExportUsers";
    private const string fileDirectory = "fileDirectory";
    private const string FilePath = "FilePath";
    private const string GenerateReport = "Generate report";
    private const string generateReportAction = "generateReportAction";
    private const string ImportRecipe = "Import Recipe";
    private const string ImportUsers = "ImportUsers";
    private const string Internal = "Internal";
    private const string Name = "Name";
    private const string overwrite = "overwrite";
    private const string ParameterName = "ParameterName";
    private const string ParameterTypeString = "ParameterTypeString";
    private const string Position = "Position";
    private const string Print = "Print";
    private const string PrintScreen = "Print Screen";
    private const string ProjectFiles = "ProjectFiles";
    private const string Save = "Save";
    private const string TagName = "TagName";
    private const string Target = "target";
    private const string USB = "USB";
    private const string userAccountLocationParameter = "userAccountLocationParameter";
    private const string Value = "Value";
    /// <summary>
    /// Alias for XamlTypeName; every lookup of individual parameter elements goes through this
    /// name.
    /// </summary>
    private XName Action_Name => XamlTypeName;


    /// <summary>The convert</summary>
    /// <param name="context">The xaml conversion context.</param>
    public void Convert(XamlConversionContext context)
    {
        // Only ActionMethodInfo elements in the Tools action namespace are visited, and the bool
        // from ConvertParameterNames is not used here.
        XName actionMethodInfoName = XamlConverter.GetFullXamlTypeName(ToolsAssembly, Tools, ActionMethodInfo);
        var xamlTypeNames = context.XmlDocument.Descendants(actionMethodInfoName);
        ConvertParameterNames(xamlTypeNames);
    }

    private bool ConvertParameterNames(IEnumerable<XElement> xamlTypeNames)
    {
        bool changed = false;

        foreach (var xamlTypeName in xamlTypeNames)
        {
            // Elements without this attribute are skipped; its value is the action name that
            // ConversionTypeSelector matches, e.g. "Print Screen".
            var method = xamlTypeName.Attribute(XName.Get(XamlConverter.PositionKey));
            if (method is null)
            {
                continue;
            }
            var conversionMethod = ConversionTypeSelector(method.Value);

            if (conversionMethod != null)
            {
                // changed takes each converter's result in turn, so the returned value is that of
                // the last converter that ran.
                changed = conversionMethod(xamlTypeName);
            }
        }

        return changed;
    }

    /// <summary>
    /// Maps each known action name to the converter that upgrades it.
    /// </summary>
    private Func<XElement, bool> ConversionTypeSelector(string convertThis)
    {
        // Matching is exact and case-sensitive; any other name yields null and the element is left
        // untouched.
        switch (convertThis)
        {
            //Browse
            case Browse:
            case DatabaseExport:
            case BackUpDatabases:
                return BrowseConverter;

            //PrintScreen
            case PrintScreen:
                return PrintScreenConvert;

            //Generate report
            case GenerateReport:
                return OverwriteConvert;

            //Print
            case Print:
                return PrintConvert;

            //Export Recipe, Import Recipe
            case ExportRecipe:
            case ImportRecipe:
                return RecipeConvert;

            //Copy Log To Usb Memory
            case CopyLogToUsbMemoryAction:
                return CopyLogToUsbConvert;

            default:
                return null;
        }
    }

    /// <summary>Converts Browse action parameters.</summary>
    /// <param name="xamlTypeName">Name of the xaml type.</param>
    /// <returns><see langword="true"/> if conversion was done; otherwise, <see langword="false"/>.</returns>
    private bool BrowseConverter(XElement xamlTypeName)
    {
        // Whichever of FilePath or csvFileDirectory comes first becomes fileDirectory; e.g. a
        // parameter named csvFileDirectory is renamed, loses its first child, is retagged and gets
        // the XAML namespace attribute.
        return RenameParameter(xamlTypeName, x => x == FilePath || x == csvFileDirectory, FilePath, fileDirectory);
    }

    private bool OverwriteConvert(XElement xamlTypeName)
    {
        // An overwrite parameter at Position "0" means the action already has the new shape, so
        // nothing is done.
        if (xamlTypeName.Descendants(Action_Name).Any(element =>
                element.Attribute(XName.Get(ParameterName))?.Value == overwrite
                && element.Attribute(XName.Get(Position))?.Value == "0"))
        {
            return false;
        }

        // FilePath here only selects the rename-and-retag mode; the parameter overwriteSwitch
        // becomes overwrite.
        return RenameParameter(xamlTypeName, x => x == "overwriteSwitch", FilePath, overwrite);
    }

    private bool PrintConvert(XElement xamlTypeName)
    {
        // A parameter named target becomes fileDirectory through the same rename-and-retag mode.
        return RenameParameter(xamlTypeName, x => x == Target, FilePath, fileDirectory);
    }

    private bool PrintScreenConvert(XElement xamlTypeName)
    {
        ChangeElementParameters parameters;
        IEnumerable<string> parameterList = ParameterList(xamlTypeName);

        if (parameterList.Any(x => x == "CPUProperty"))
        {
            // Matching is on the Value attribute, not the name: every parameter whose Value is CPU
            // gets Value "Print Screen", loses its first child and is retagged.
            parameters = new ChangeElementParameters { attribute = Value, oldtype = FilePath, newvalue = PrintScreen, oldvalue = "CPU" };
            Change_Method_Info_Parameters(parameters, xamlTypeName);

            // True is reported once CPUProperty exists, even if no parameter had Value CPU.
            return true;
        }

        return false;
    }

    private bool CopyLogToUsbConvert(XElement xamlTypeName)
    {
        bool converted;
        // Actions with parameters are upgraded in place; actions without any get a new USB storage
        // parameter.
        if (HasActionParameters(xamlTypeName))
        {
            converted = ConvertExistingParameters(xamlTypeName);
        }
        else
        {
            AddStorageParameter(xamlTypeName, USB, ExportLocation);
            // True is reported even when AddStorageParameter finds no USB list and adds nothing.
            converted = true;
        }

        return converted;
    }

    private bool RecipeConvert(XElement xamlTypeName)
    {
        // Recipes that already carry parameters are left as they are.
        if (HasActionParameters(xamlTypeName))
        {
            return false;
        }

        XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml";
        // An x:StorageType element with Value USB selects the USB list; any other recipe gets the
        // DecideAtRuntime list.
        bool isUsb = xamlTypeName.Descendants(ns + "StorageType").Any(element => (string)element.Attribute(XName.Get(Value)) == USB);
        AddStorageParameter(xamlTypeName, isUsb ? USB : DecideAtRuntime, ExportLocation);
        return true;
    }

    private bool HasActionParameters(XElement xamlTypeName)
    {
        return xamlTypeName.Descendants(Action_Name).Any();
    }

    private bool ConvertExistingParameters(XElement xamlTypeName)
    {
        bool converted = false;
        // Names are in document order; elements without ParameterName give null, so the first-name
        // checks below simply fail.
        List<string> parameterNames = xamlTypeName.Descendants(Action_Name)
            .Select(x => x.Attribute(XName.Get(ParameterName))?.Value)
            .ToList();
        string firstParameterName = parameterNames.FirstOrDefault();
        bool isOldParameter = firstParameterName == USB;
        // A first parameter already named with the ExportLocation type string counts as converted,
        // and nothing is changed.
        converted |= firstParameterName == ExportLocation;

        if (isOldParameter)
        {
            // Drops the second child node of the first parameter element; FirstOrDefault cannot be
            // null here because the first name came from an existing element.
            var firstNode = xamlTypeName.Descendants(Action_Name).FirstOrDefault().FirstNode;
            if (firstNode != null)
            {
                var nextNode = firstNode.NextNode;
                if (nextNode != null)
                {
                    nextNode.Remove();
                }
            }

            // USB mode keeps ParameterName as USB and only rewrites the type name in the preceding
            // attribute to ExportLocation, through Convert_Type_Names.
            var parameters = new ChangeElementParameters { attribute = ParameterName, oldtype = USB, newvalue = ExportLocation, oldvalue = USB };
            Change_Method_Info_Parameters(parameters, xamlTypeName);
            converted = true;
        }

        return converted;
    }

    private void AddStorageParameter(XElement xamlTypeName, string storage, string parameterType)
    {
        // Matches on local name, so the list's namespace does not matter; storage must equal its
        // Name attribute, e.g. USB or DecideAtRuntime.
        var parameterInfoList = xamlTypeName.Descendants().FirstOrDefault(element =>
            element.Name.LocalName == ActionParameterInfoList && element.Attribute(XName.Get(Name))?.Value == storage);

        if (parameterInfoList is null)
        {
            // Without a matching list the action gets no new parameter.
            return;
        }

        var elementArrayElement = new XElement(XName.Get("ElementArray", "Peldevio.ApplicationFramework.Tools.Action"));

        var arrayOfActionParameterInfoElement = new XElement(XName.Get("ArrayOfActionParameterInfo", "Peldevio.ApplicationFramework.Interfaces"));

        // isConfigurable is True only for DecideAtRuntime, and Value starts empty.
        var actionParameterInfoElement = new XElement(
            XName.Get(ActionParameterInfo, "Peldevio.ApplicationFramework.Tools.Action"),
            new XAttribute(XName.Get("isExpression"), "True"),
            new XAttribute(XName.Get("isConfigurable"), (storage == DecideAtRuntime) ? "True" : "False"),
            new XAttribute(XName.Get(ParameterTypeString), parameterType),
            new XAttribute(XName.Get(ParameterName), alwaysShowStorageSelector),
            new XAttribute(XName.Get(Value), string.Empty)
        );

        arrayOfActionParameterInfoElement.Add(actionParameterInfoElement);
        elementArrayElement.Add(arrayOfActionParameterInfoElement);
        // The new ElementArray is appended after any existing children of the list.
        parameterInfoList.Add(elementArrayElement);
    }

    private bool RenameParameter(XElement xamlTypeName, Func<string, bool> isOldParameter, string oldType, string newValue)
    {
        // Only the first matching name is picked, but Change_Method_Info_Parameters then changes
        // every parameter element carrying that same name.
        string foundParameter = ParameterList(xamlTypeName).FirstOrDefault(isOldParameter);
        if (foundParameter != null)
        {
            var parameters = new ChangeElementParameters { attribute = ParameterName, oldtype = oldType, newvalue = newValue, oldvalue = foundParameter };
            Change_Method_Info_Parameters(parameters, xamlTypeName);
            return true;
        }

        return false;
    }

    private void Change_Method_Info_Parameters(ChangeElementParameters parameters, XElement parameterInfo)
    {
        // ToList takes a snapshot, so removing child nodes and adding attributes inside the loop
        // does not disturb the Descendants enumeration.
        foreach (var makeChange in parameterInfo.Descendants(Action_Name).ToList())
        {
            var foundValue = makeChange.Attribute(XName.Get(parameters.attribute));
            if (foundValue is null || foundValue.Value != parameters.oldvalue)
            {
                continue;
            }

            // oldtype picks the mode: Browse or USB rewrites a type name in the preceding
            // attribute, FilePath renames and retags the element, and other values change nothing.
            if (parameters.oldtype == Browse || parameters.oldtype == USB)
            {
                Convert_Type_Names(foundValue, parameters.newvalue);
            }

            if (parameters.oldtype == FilePath)
            {
                // The first child node is removed before the parameter is renamed.
                var firstElement = makeChange.FirstNode;
                if (firstElement != null)
                {
                    firstElement.Remove();
                }

                // The element must carry a TagName attribute, which is set to the local part of
                // XamlTypeName.
                var xamlTypeName = makeChange.Attribute(XName.Get(TagName));
                foundValue.Value = parameters.newvalue;
                xamlTypeName.Value = XamlTypeName.LocalName;
                var changeElementParameters = new XAttribute(XName.Get(XamlConverter.XamlNamespace), "http://schemas.microsoft.com/winfx/2006/xaml");
                // XElement.Add throws if an attribute with this name is already present.
                makeChange.Add(changeElementParameters);
            }
        }
    }

    /// <summary>Converts known parameter type names to the given type.</summary>
    /// <param name="foundValue">The Value Attributes</param>
    /// <param name="type">The type of XML that is being converted.</param>
    private void Convert_Type_Names(XAttribute foundValue, string type)
    {
        var convertibleValues = new[] { "FolderAccess", "FileExtensionParameter", "FileSourceParameter", "SubjectParameter" };
        // Relies on attribute order: the attribute just before the matched one must exist and hold
        // the type name, e.g. FolderAccess; values outside the list are left unchanged.
        if (convertibleValues.Contains(foundValue.PreviousAttribute.Value))
        {
            foundValue.PreviousAttribute.Value = type;
        }
    }

    private IEnumerable<string> ParameterList(XElement xamlTypeName)
    {
        // Lazy, so it is re-evaluated on each enumeration; elements with no ParameterName yield
        // null.
        return xamlTypeName.Descendants(Action_Name).Select(x => x.Attribute(XName.Get("ParameterName"))?.Value);
    }

    /// <summary>
    /// Describes one rewrite: attribute and oldvalue pick the parameter elements to change,
    /// newvalue is the replacement, and oldtype selects the rewrite mode.
    /// </summary>
    private class ChangeElementParameters
    {
        public string attribute { get; set; }
        public string oldvalue { get; set; }
        public string newvalue { get; set; }
        public string oldtype { get; set; }
    }
}
