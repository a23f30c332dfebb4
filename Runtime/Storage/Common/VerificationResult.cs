/*
 * Possible outcomes of a storage integrity check, as returned by Verify.
 */
namespace Storage.Common
{
    public enum VerificationResult
    {
        Ok,
        NotOk, 
        LockingError
    }
}
