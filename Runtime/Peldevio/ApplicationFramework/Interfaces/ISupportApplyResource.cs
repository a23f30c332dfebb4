/*
 * Implemented by objects that can apply their resources on request.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISupportApplyResource
    {
        void ApplyResources();
    }
}
