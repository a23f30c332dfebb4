/*
 * Process exit codes: Ok and Success share zero, and both errors are negative.
 */
namespace Core.Api.Tools
{
    public enum ExitCode
    {
        DefaultError = -3,
        Error = -1,
        Ok = 0,
        Success = Ok
    }
}
