/*
 * Results 0 to 3; Success, CompactReset and PartialReset are aliases of the first three.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    public enum SysMemResult { SYSMEM_CHANGED = 0, SYSMEM_MUSTREBOOT, SYSMEM_REBOOTPENDING, SYSMEM_FAILED, Success = SYSMEM_CHANGED, CompactReset = SYSMEM_MUSTREBOOT, PartialReset = SYSMEM_REBOOTPENDING };
}
