/*
 * Contract for a service that tracks which project target is current, exposes that target's path
 * and terminal info, looks targets up by platform and version, and lists the known targets. As
 * INotifyPropertyChanged, implementers report property changes to listeners.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Core.Api.Platform;

namespace Core.Api.ProjectTarget
{
    public interface ITargetService : INotifyPropertyChanged
    {
        ITargetInfo CurrentTargetInfo { get; }

        ITarget CurrentTarget { get; set; }

        TargetPlatform GetCurrentTargetPlatform();

        /// <summary>
        /// SetCurrentTarget to the target specified in the platform
        /// </summary>
        /// <param name="target"></param>
        [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId="PlatForm")]
        void SetCurrentTarget(TargetPlatform target, TargetPlatformVersion targetPlatFormVersion = TargetPlatformVersion.None);

        ITarget GetTarget(TargetPlatform targetPlatform, TargetPlatformVersion targetPlatformVersion);

        ITarget[] Targets { get; }
    }
}
