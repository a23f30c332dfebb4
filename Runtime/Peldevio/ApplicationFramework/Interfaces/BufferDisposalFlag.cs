/*
 * Names the ways a buffer may be released, from none to unmapping a view.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum BufferDisposalFlag
    {
        BufferDisposalFlagNone,
        BufferDisposalFlagGlobalFree,
        BufferDisposalFlagCoTaskMemFree,
        BufferDisposalFlagUnmapView
    }
}
