/*
 * Wraps the Windows SetThreadExecutionState call from kernel32 so callers can signal that the
 * display is in use; PreventSleep passes only the DisplayRequired flag and ignores the returned
 * previous state.
 */
using System;
using System.Runtime.InteropServices;

internal static class ExecutionStateNative
{
    [FlagsAttribute]
    private enum ExecutionState : uint
    {
        None = (0x00000000),
        DisplayRequired = (0x00000002),
        SystemRequired = (0x00000001),
        Continuous = (0x80000000)
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);

    public static void PreventSleep()
    {
        SetThreadExecutionState(ExecutionState.DisplayRequired);
    }
}
