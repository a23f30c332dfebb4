// Stand-in for BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun.PortModeType: the electrical mode of a panel serial port.
namespace BeHwApiProvider.LegacyToBeIncorporatedWithinIBeHwApiInTheLongRun
{
    public enum PortModeType
    {
        RS232,
        RS485,
        RS4852LW,
        RS458
    }
}
