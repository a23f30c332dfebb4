namespace Peldevio.ApplicationFramework.Tools.Terminal
{
    using System;
    using System.Globalization;
    using System.Xml;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.Platform;
    using Core.Api.DI.PlatformFactory;

    /// <summary>
    /// The part of the terminal that reads its own properties from the root element of its description.
    /// </summary>
    public partial class Terminal
    {
        /// <summary>
        /// Reads the properties that no other step of the load reads, each from the root attribute
        /// named after the property; an attribute that is absent or can't be read keeps the default.
        /// </summary>
        /// <param name="root">The root element of the terminal description</param>
        private void LoadXmlProperties(XmlElement root)
        {
            this.name = RootString(root, "Name", this.name);
            this.panelBaseName = RootString(root, "PanelBaseName", this.panelBaseName);
            this.platform = RootEnum(root, "Platform", this.platform);
            this.platformVersion = RootEnum(root, "PlatformVersion", this.platformVersion);
            this.cpuArchitecture = RootEnum(root, "CpuArchitecture", this.cpuArchitecture);
            this.panelTypeGroup = RootEnum(root, "PanelTypeGroup", this.panelTypeGroup);
            this.projectWizardPanelGroup = RootEnum(root, "ProjectWizardPanelGroup", this.projectWizardPanelGroup);
            this.oemId = RootInt(root, "OemId", this.oemId);
            this.numberOfDigitalOutputs = RootInt(root, "NumberOfDigitalOutputs", this.numberOfDigitalOutputs);
            this.numberOfCpuCores = RootInt(root, "NumberOfCpuCores", this.numberOfCpuCores);
            this.timeoutForTransfer = RootInt(root, "TimeoutForTransfer", this.timeoutForTransfer);
            this.isPanel = RootBool(root, "IsPanel", this.isPanel);
            this.isKeyPanel = RootBool(root, "IsKeyPanel", this.isKeyPanel);
            this.isDeprecated = RootBool(root, "IsDeprecated", this.isDeprecated);
            this.supportTerminalAround = RootBool(root, "SupportTerminalAround", this.supportTerminalAround);
            this.supportChangeResolution = RootBool(root, "SupportChangeResolution", this.supportChangeResolution);
            this.supportRotate = RootBool(root, "SupportRotate", this.supportRotate);
            this.supportDipSwitch = RootBool(root, "SupportDipSwitch", this.supportDipSwitch);
            this.supportSerialNumber = RootBool(root, "SupportSerialNumber", this.supportSerialNumber);
            this.supportFlashLifeTimeInfo = RootBool(root, "SupportFlashLifeTimeInfo", this.supportFlashLifeTimeInfo);
            this.supportCloud = RootBool(root, "SupportCloud", this.supportCloud);
            this.disablePowerLeds = RootBool(root, "DisablePowerLeds", this.disablePowerLeds);
        }

        private static string RootString(XmlElement root, string attributeName, string defaultValue)
        {
            return root.HasAttribute(attributeName) ? root.GetAttribute(attributeName) : defaultValue;
        }

        private static int RootInt(XmlElement root, string attributeName, int defaultValue)
        {
            int value;
            return int.TryParse(root.GetAttribute(attributeName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        private static bool RootBool(XmlElement root, string attributeName, bool defaultValue)
        {
            bool value;
            return bool.TryParse(root.GetAttribute(attributeName), out value) ? value : defaultValue;
        }

        private static T RootEnum<T>(XmlElement root, string attributeName, T defaultValue) where T : struct
        {
            T value;
            return Enum.TryParse(root.GetAttribute(attributeName), true, out value) ? value : defaultValue;
        }
    }
}
