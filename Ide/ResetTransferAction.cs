/*
 * Payload-free action message; its type alone identifies the reset to handlers.
 */
using ReduiX;

class ResetTransferAction : ReduxAction
{
}
