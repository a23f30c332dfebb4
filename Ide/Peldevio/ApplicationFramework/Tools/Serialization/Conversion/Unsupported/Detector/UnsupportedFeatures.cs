/*
 * Decides, for a loaded project document, whether the project uses each of several features, with
 * one sealed class per feature implementing IUnsupportedFeature. Each class pairs an IsEnabled
 * check with fixed message texts, display flags and an UnsupportedFeatureVersion value. Most
 * checks walk document.Document with null-conditional steps, so a missing element or attribute
 * gives false. The two OPC UA detectors share the static helpers of the partial base class: they
 * resolve the project folder from document.FilePath, then inspect each linked project. The print
 * detector instead reads the .iuxaml files that sit next to the project file.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Resources;
    using Peldevio.ApplicationFramework.Tools;
    using System.IO;
    using System.Xml.Linq;
    using System.Windows.Media.Animation;
    using System.Windows;
    using System.Windows.Automation;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
    using System.Windows.Controls;

    internal abstract partial class UnsupportedFeatureOPCUA_Base
    {
        /// <summary>
        /// Collects the Link value of every FileItem at any depth whose Active attribute contains
        /// "true". For example, Active="true" Link="Opc\Plant" yields "Opc\Plant", while an item
        /// with Active="True" (Contains is case-sensitive), no Active attribute, or an empty Link
        /// is dropped.
        /// </summary>
        protected static IEnumerable<string> GetUnsupportedFeatureOPCUA_Directories(IProjectDocument document)
        {
            // The query is deferred, so it runs again on each enumeration, and a caller that stops
            // early reads only as many items as it needs.
            IEnumerable<string> directories = from e in document.Document.Descendants("FileItem")
                where e.Attribute("Active")?.Value.Contains("true") == true
                select e.Attribute("Link")?.Value into d
                where !string.IsNullOrEmpty(d)
                select d;
            return directories;
        }

        /// <summary>
        /// Same filter shape as the directory query, but over FolderItem elements whose FolderType
        /// contains the data collection phrase, returning their Path values.
        /// </summary>
        protected static IEnumerable<string> GetUnsupportedFeatureIotGateway_DataCollectionFolder(IProjectDocument document)
        {
            IEnumerable<string> directories = from e in document.Document.Descendants("FolderItem")
                where e.Attribute("FolderType")?.Value.Contains("IoT Gateway DataCollection Folder") == true
                select e.Attribute("Path")?.Value into d
                where !string.IsNullOrEmpty(d)
                select d;
            return directories;
        }

        /// <summary>
        /// Resolves the folder that holds the project file, for example "Projects\Demo\Main.proj"
        /// gives "Projects\Demo"; returns false when there is no path to work from.
        /// </summary>
        protected static bool FindProjectDirectory(IProjectDocument document, out string projectDirectory)
        {
            // Set before the early returns so callers get an empty string, never null, on failure.
            projectDirectory = string.Empty;

            if (string.IsNullOrWhiteSpace(document.FilePath))
            {
                return false;
            }

            var directory = Path.GetDirectoryName(document.FilePath);
            // GetDirectoryName returns null for a root path, so such a file path is treated like
            // an unsaved document.
            if (string.IsNullOrWhiteSpace(directory))
            {
                return false;
            }

            projectDirectory = directory;
            return true;
        }

        /// <summary>
        /// True when any Image element at any depth has Transparency exactly "Solid"; the
        /// comparison is case-sensitive, and an image without the attribute does not count.
        /// </summary>
        protected static bool ContainsUnsupportedImageItem(XDocument document)
        {
            var images = document.Descendants("Image");

            return images.Any(image => image.Attribute("Transparency")?.Value.Equals("Solid") == true);
        }
    }

    /// <summary>
    /// Reports the feature when any active linked project can be loaded and contains a solid image.
    /// </summary>
    internal sealed class UnsupportedFeatureOPCUA_Certificates : UnsupportedFeatureOPCUA_Base, IUnsupportedFeature
    {
        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            if (FindProjectDirectory(document, out string projectDirectory) is false)
            {
                return false;
            }

            // Returns on the first match; a link that fails to load is skipped rather than ending
            // the check.
            foreach (var directory in GetUnsupportedFeatureOPCUA_Directories(document))
            {
                // The && short-circuit means the out document is inspected only when
                // TryLoadCodeSysProject reports success for this link resolved against
                // projectDirectory.
                if (TryLoadCodeSysProject(projectDirectory, directory, out XDocument opcProject)
                    && ContainsUnsupportedImageItem(opcProject))
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// ErrorListMessage and DialogText return the same resource text; with ExpandedDialogText
        /// empty, IsDialogTextExpandable stays false.
        /// </summary>
        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeatureOPCUA_Certificates; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeatureOPCUA_Certificates; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        { 
            get { return UnsupportedFeatureVersion.V8_10; }
        }
        
    }

    /// <summary>
    /// Uses the same linked-project image test as the certificates detector and adds a second
    /// trigger, any data collection folder.
    /// </summary>
    internal sealed class UnsupportedFeatureOPCUA_NonSecureConnections : UnsupportedFeatureOPCUA_Base, IUnsupportedFeature
    {

        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {

            // Without a resolvable folder, the folder check is skipped as well, so an unsaved
            // document never reports this feature.
            if (FindProjectDirectory(document, out string projectDirectory) is false)
            {
                return false;
            }

            foreach (var directory in GetUnsupportedFeatureOPCUA_Directories(document))
            {
                if (TryLoadCodeSysProject(projectDirectory, directory, out XDocument opcProject)
                && ContainsUnsupportedImageItem(opcProject))
                {
                    return true;
                }
            }

            // Reached only when no linked project matched.
            return IsSetAsNonSecureConnection(document, projectDirectory);

        }
        /// <summary>
        /// True as soon as one FolderItem has a matching FolderType and a non-empty Path; a
        /// document with none returns false.
        /// </summary>
        private bool IsSetAsNonSecureConnection(IProjectDocument document, string projectDirectory)
        {
            var iotDataCollects = GetUnsupportedFeatureIotGateway_DataCollectionFolder(document);

            return iotDataCollects.Any();

        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeatureOPCUA_NonSecureConnections; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeatureOPCUA_NonSecureConnections; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V10_50; }
        }
    }

    /// <summary>
    /// Reports the feature when the PasswordMethod attribute exists on SystemTab under
    /// SecuritySettings.
    /// </summary>
    internal sealed class UnsupportedFeaturePinCode : IUnsupportedFeature
    {
        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            // Element looks only at direct children, so a SecuritySettings element nested deeper
            // is not found.
            var securitySettings = document.Document.Element("SecuritySettings");
            var passwordSetting = securitySettings?.Element("SystemTab");
            var passwordMethod = passwordSetting?.Attribute("PasswordMethod");
            // The attribute's presence is enough; its value, even an empty one, is not examined.
            return passwordMethod != null;
        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeaturePinCode; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeaturePinCode; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V3_7; }
        }
    }

    /// <summary>
    /// Reports the feature when any .iuxaml file in the project folder holds a print-page action
    /// whose parameter asks for a print form.
    /// </summary>
    internal sealed class UnsupportedFeaturePrint : IUnsupportedFeature
    {
        /// <summary>
        /// Exposes the XName built once per instance in the field initializer.
        /// </summary>
        private XName ActionParameterInfoName
        {
            get { return actionParameterInfoName; }
        }

        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            var directory = document.FilePath;
            if (string.IsNullOrWhiteSpace(directory))
            {
                return false;
            }

            // Only the top folder is searched, since EnumerateFiles with a pattern and no
            // SearchOption skips subfolders.
            foreach (var file in Directory.EnumerateFiles(Path.GetDirectoryName(directory), "*.iuxaml"))
            {
                // The using block closes each file before the next is opened, including when the
                // loop returns true early.
                using (var stream = File.OpenRead(file))
                {
                    var xframe = XDocument.Load(stream, LoadOptions.SetLineInfo);
                    // The element name is built from the same constants on every pass, so each
                    // file is searched for the same type.
                    var name = XamlConverter.GetFullXamlTypeName(ActionActionPrintPage, Tools, "ActionPrintPage");
                    var actionPrintPages = xframe.Descendants(name);
                    if (ContainsPrintMessageBox(actionPrintPages))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Looks below each print-page element for parameter entries and matches on their attribute
        /// values.
        /// </summary>
        private bool ContainsPrintMessageBox(IEnumerable<XElement> actionPrintPages)
        {
            var actionParameterInfos = actionPrintPages.Descendants(ActionParameterInfoName);
            return actionParameterInfos.Any(
                    p =>
                    {
                        string parameterName = p.Attribute(ParameterName)?.Value;
                        string value = p.Attribute(Value)?.Value;
                        // Example: ParameterName="MessageBox" with Value="PrintForm" matches;
                        // ParameterName="Type" with Value="printform" does not, since == compares
                        // case-sensitively, and a missing attribute gives null, which never
                        // matches.
                        return (parameterName == "Type" || parameterName == "MessageBox") &&
                               value == "PrintForm";
                    });
        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeaturePrint; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeaturePrint; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V3_8; }
        }

        private const string Action = "Action";
        /// <summary>
        /// nameof yields only the final identifier, so this constant is
        /// "Peldevio.ApplicationFramework.Tools.Action".
        /// </summary>
        private const string ActionActionPrintPage = nameof(Peldevio) + "." + nameof(ApplicationFramework) + "." + nameof(Tools) + "." + nameof(Action);
        private const string ActionParameter = "ActionParameterInfo";
        private const string ParameterName = "ParameterName";
        private const string Tools = "Tools";
        private const string Value = "Value";
        /// <summary>
        /// Runs during construction, so the name is ready before any IsEnabled call uses
        /// ActionParameterInfoName.
        /// </summary>
        private readonly XName actionParameterInfoName = XamlConverter.GetFullXamlTypeName(ActionActionPrintPage, Tools, ActionParameter);

    }

    /// <summary>
    /// Reports the feature when project logic security is explicitly turned off in the connection
    /// manager settings.
    /// </summary>
    internal sealed class UnsupportedFeatureProjectTransferPassword : IUnsupportedFeature
    {
        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            var settings = document.Document.Element("ConnectionManagerSettings");
            var settingsGroup = settings?.Element("Settings");

            var isSecure = settingsGroup?.Attribute("IsProjectLogicSecured")?.Value;
            // Only the exact text "False" enables; "false", "True" or a missing attribute all
            // return false.
            return isSecure == "False";
        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeatureProjectTransferPassword; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeatureProjectTransferPassword; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V9_50; }
        }
    }

    /// <summary>
    /// Applies to every project regardless of content, since IsEnabled ignores the document.
    /// </summary>
    internal sealed class UnsupportedFeatureSystemSettings : IUnsupportedFeature
    {
        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            return true;
        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeatureSystemSettings; }
        }

        string IUnsupportedFeature.DialogText
        {
            // DialogText is empty and UseCustomDisplayLogic is true, unlike every other detector
            // here; only ErrorListMessage carries text.
            get { return string.Empty; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return true; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V1_0; }
        }
    }

    /// <summary>
    /// Reports the feature when the system settings mark the runtime window as top-most.
    /// </summary>
    internal sealed class UnsupportedFeatureTopMostWindow : IUnsupportedFeature
    {
        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            var projectConfig = document.Document.Element("ProjectConfiguration");
            var systemSettings = projectConfig?.Element("RIOSystemSettings");
            var topMostWindow = systemSettings?.Attribute("TopMostWindow");
            // Example: TopMostWindow="TopMostWindow" returns true; any other value, or a missing
            // ProjectConfiguration, RIOSystemSettings or attribute, returns false.
            return topMostWindow?.Value == "TopMostWindow";
        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeatureTopMostWindow; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeatureTopMostWindow; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V3_6; }
        }
    }   

    /// <summary>
    /// Reports the feature when the system settings select the industrial virtual keyboard.
    /// </summary>
    internal sealed class UnsupportedFeatureVirtualKeyboard : IUnsupportedFeature
    {
        bool IUnsupportedFeature.IsEnabled(IProjectDocument document)
        {
            var projectConfig = document.Document.Element("ProjectConfiguration");
            var systemSettings = projectConfig?.Element("RIOSystemSettings");
            var topMostWindow = systemSettings?.Attribute("VirtualKeyboard");

            // Exact, case-sensitive match; any other keyboard value or a missing attribute returns
            // false.
            return topMostWindow?.Value == "IndustrialKeyboard";
        }

        string IUnsupportedFeature.ErrorListMessage
        {
            get { return TextsIde.UnsupportedFeatureVirtualKeyboard; }
        }

        string IUnsupportedFeature.DialogText
        {
            get { return TextsIde.UnsupportedFeatureVirtualKeyboard; }
        }

        string IUnsupportedFeature.ExpandedDialogText
        {
            get { return string.Empty; }
        }

        bool IUnsupportedFeature.IsDialogTextExpandable
        {
            get { return false; }
        }

        bool IUnsupportedFeature.UseCustomDisplayLogic
        {
            get { return false; }
        }

        UnsupportedFeatureVersion IUnsupportedFeature.Version
        {
            get { return UnsupportedFeatureVersion.V3_5; }
        }
    }
} 
