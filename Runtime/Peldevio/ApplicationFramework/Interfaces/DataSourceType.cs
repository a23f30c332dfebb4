namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An enumeration indicating how to connect to OPC Servers.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// OPC Classic connecting in-process.
        /// </summary>
        DataSourceOpcClassicInprocess,
        /// <summary>
        /// OPC Classic connecting out of process.
        /// </summary>
        DataSourceOpcClassicExternal,
        /// <summary>
        /// OPC UA Connecting out of process.
        /// </summary>
        DataSourceOpcUaExternal,

        /// <summary>
        /// No controller: a controller with no driver.
        /// </summary>
        Simulator,

        OPCClassicDataSource = DataSourceOpcClassicInprocess,
        OPCClassicExternalDataSource = DataSourceOpcClassicExternal,
        OPCUADataSource = DataSourceOpcUaExternal,
        Opc = DataSourceOpcClassicInprocess,

        /// <summary>
        /// Names the controller settings dialogs use: the runtime's own (in-process) driver, an OPC
        /// Classic client reaching a node over the network, and an OPC UA client.
        /// </summary>
        Runtime = DataSourceOpcClassicInprocess,
        OpcClient = DataSourceOpcClassicExternal,
        Ethernet = DataSourceOpcClassicExternal,
        OpcUaClient = DataSourceOpcUaExternal,
        OpcUa = DataSourceOpcUaExternal,

        OPC = DataSourceOpcClassicInprocess,
        // A Modbus controller as the project's data source (its own value, after the others).
        Modbus = Native + 1,
        // The data source whose controller drivers take the project path (the build hands it to them).
        COBALT = Modbus + 1,
        /// <summary>
        /// Names older project files store for a container's data source type; the converters
        /// compare the stored text with them.
        /// </summary>
        RealTime = 4,
        OpcDa = 5,
        Native = 6,
        /// <summary>
        /// A controller reached through its driver in the runtime (the build and driver checks' name).
        /// </summary>
        Controller = DataSourceOpcClassicInprocess,
        CONTROLLER = DataSourceOpcClassicInprocess,
        // Names the driver file info compares a driver file's data source type attribute with (after the others).
        Driver = COBALT + 1,
        LoggingOnly = Driver + 1,
        GenericDriver = LoggingOnly + 1,
        CanOpenGenericDriver = GenericDriver + 1,
        // The data source whose drivers carry third-party licences the driver licence service keeps (own value, after the others).
        IndustrialXD = CanOpenGenericDriver + 1,
        // Names the tag and controller grids compare a controller's type with; no code shows which
        // connection they are, so each has a value of its own (after the others).
        Module = IndustrialXD + 1,
        Unit = Module + 1,
        LocalController = Unit + 1,
        // The LabVIEW OPC data source the tag grid counts as an OPC client (own value, after the others).
        NI_OPCLabVIEWDataSource = LocalController + 1,
    }
}
