/*
 * Holds the connection details for a transfer target. The address and user name default to empty
 * strings, and the port defaults to 8443.
 */
namespace Peldevio.ApplicationFramework.Tools.ProjectManager.vNext.TransferCLI
{
    #region using

    #endregion

    public class Target
    {
        public string IpAddress { get; set; } = string.Empty;

        public string Username { get; set; } = string.Empty;

        public int Port { get; set; } = 8443;
    }
}
