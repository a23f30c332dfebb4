
/*
 * Default server address, port and client queue length for alarm distribution.
 */
namespace Peldevio.ApplicationFramework.Tools.AlarmDistributorCommon
{
  public static class AlarmDistributorConstants
  {
    public const string DefaultServerIpNumber="192.168.1.1";
    public const int DefaultPortNumber=13000;
    public const int ClientDefaultQueueLength=200;
  }
}
