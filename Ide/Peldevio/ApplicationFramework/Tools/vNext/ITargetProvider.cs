/*
 * Supplies a single value, the target platform identifier.
 */
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools.vNext
{
    public interface ITargetProvider
    {
        TargetPlatform PlatformID { get; }
    }
}
