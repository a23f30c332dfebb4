using System;
using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace OPCDriverManager
{
    /// <summary>
    /// One installed controller driver as the driver manager describes it. The flags are the
    /// driver's numeric flag values.
    /// </summary>
    public class DriverInfo
    {
        public string Name { get; set; }
        public string BrandName { get; set; }
        public string DriverName { get; set; }
        public string ProtocolName { get; set; }
        public Guid Clsid { get; set; }
        public string FileName { get; set; }
        public string ProgId { get; set; }
        public string Version { get; set; }
        public int AppFlags { get; set; }
        public int PlatformFlags { get; set; }
        public int ComFlags { get; set; }
        public string DriverInitializationString { get; set; }
        public DriverFormat DriverFormat { get; set; }
        public bool IsQualityAssured { get; set; }
        public string Corresponding2xProgID { get; set; }
        public string NativePredecessorProgId { get; set; }
        public string CorrespondingOldProductName { get; set; }
    }
}
