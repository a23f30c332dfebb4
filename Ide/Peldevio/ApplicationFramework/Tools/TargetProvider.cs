/*
 * A target provider that reports a fixed platform chosen at construction.
 */
using Core.Api.Platform;

namespace Peldevio.ApplicationFramework.Tools
{
    internal sealed class TargetProvider : ITargetProvider
    {
        public TargetProvider(TargetPlatform platformID)
        {
            PlatformID = platformID;
        }

        public TargetPlatform PlatformID { get; private set; }
    }
}
