/*
 * Action message for verifying one IP address, carrying a result, a cancellation source and a
 * flag.
 */
using System.Threading;
using ReduiX;
using Transfer;

internal class VerificationStartedAction : ReduxAction
{
    public string? IpAddress { get; set; }
    public TransferResult? Result { get; set; }
    public CancellationTokenSource? CancellationTokenSource { get; set; }
    public bool IsVerifying { get; set; }
}
