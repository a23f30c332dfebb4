/*
 * Objects that can set themselves up, reporting the outcome as a bool.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISupportObjectInitialize
    {
        bool SetupObject();
    }
}
