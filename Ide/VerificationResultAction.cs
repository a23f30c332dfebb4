/*
 * Action message pairing an IP address with its project version verification result.
 */
using ReduiX;
using Transfer.Communication;

class VerificationResultAction : ReduxAction
{
    public string? IpAddress { get; set; }
    public VerifyProjectVersionsResult VerifyProjectVersionsResult { get; set; }
}
