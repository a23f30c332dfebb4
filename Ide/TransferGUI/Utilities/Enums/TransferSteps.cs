/*
 * Lists the transfer steps; None is 0, so it is the enum's default value.
 */
namespace TransferGUI.Utilities.Enums
{
    internal enum TransferSteps
    {
        None,
        Selection,
        Transfer,
        FileSelection,
        Verification,
    }
}
