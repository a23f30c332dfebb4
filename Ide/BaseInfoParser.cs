/*
 * Builds a TerminalInfo from a device's name=value config lines, reading network settings, DHCP
 * flag, description, project name and protocol version. Subclasses call this base parse first and
 * then add their own fields.
 */
using Transfer.Communication;

internal abstract class BaseInfoParser : ITerminalInfoParser
{
    #region Public Methods

    public virtual TerminalInfo ParseTerminalInfo(string[] lines)
    {
        var terminalInfo = new TerminalInfo
        {
            MacAddress = ConfigParser.GetFieldValue(lines, "MAC"),
            Dhcp = ConfigParser.GetFieldValue(lines, "DHCP") == "Yes",
            IpAddress = ConfigParser.GetFieldValue(lines, "IP_address"),
            SubnetMask = ConfigParser.GetFieldValue(lines, "netmask"),
            DefaultGateway = ConfigParser.GetFieldValue(lines, "gateway"),
            Dns1 = ConfigParser.GetFieldValue(lines, "DNS1"),
            Dns2 = ConfigParser.GetFieldValue(lines, "DNS2"),
            Description = ConfigParser.GetFieldValue(lines, "Bootloader")
        };

        // Fw_Name wins and OS_Image_Name is used only when Fw_Name is missing or empty; absent
        // fields come back as empty strings.
        var projectPath = !string.IsNullOrEmpty(ConfigParser.GetFieldValue(lines, "Fw_Name")) ? ConfigParser.GetFieldValue(lines, "Fw_Name") : ConfigParser.GetFieldValue(lines, "OS_Image_Name");

        var autorunFilename = ConfigParser.GetFieldValue(lines, "AutorunFilename");
        if (!string.IsNullOrEmpty(autorunFilename))
        {
            ProtocolVersionApplier.ApplyProtocolVersion(terminalInfo, autorunFilename);
        }

        // Keeps just the file name without folder or extension, so a path ending in app.bin gives
        // app.
        terminalInfo.Project = System.IO.Path.GetFileNameWithoutExtension(projectPath);

        return terminalInfo;
    }
    #endregion

    protected BaseInfoParser()
    {
    }
}
