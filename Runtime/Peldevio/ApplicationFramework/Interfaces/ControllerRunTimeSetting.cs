/*
 * A plain settings record for a controller connection: name, active flag, node, server, driver,
 * URL, data source type and mode, all settable without checks.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public class ControllerRunTimeSetting
    {
        public string Name { set; get; }
        public bool IsActive { set; get; }
        public string Node { set; get; }
        public string ServerName { set; get; }
        public string Driver { set; get; }
        public string Url { set; get; }
        public DataSourceType DataSourceType { set; get; }
        public string DataSourceMode { set; get; }
    }
}
