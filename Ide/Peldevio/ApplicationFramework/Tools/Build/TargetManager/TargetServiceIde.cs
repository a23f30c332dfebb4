using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Api.Platform;
using Core.Api.ProjectTarget;

namespace Peldevio.ApplicationFramework.Tools.Build.TargetManager
{
    /// <summary>
    /// The IDE's target service: holds the target the open project builds for (set from the
    /// project's platform and platform version, or by the new project wizard from the chosen
    /// terminal) and the folder paths of the current project. A target is made the first time a
    /// platform/version pair is asked for and kept, so the same pair always gives the same target.
    /// The tool registers itself as <see cref="ITargetService"/> and is the engine's ITargetService export
    /// (the feature security manager imports it).
    /// </summary>
    [Core.Api.DI.PeldevioTool]
    [System.ComponentModel.Composition.Export(typeof(ITargetService))]
    public sealed class TargetServiceIde : ToolBaseIde, ITargetService
    {
        private const string CurrentTargetPropertyName = "CurrentTarget";
        private const string ProjectFileExtension = ".csproj";

        private readonly List<ITarget> targets = new List<ITarget>();
        private readonly ITargetInfo targetInfo = new TargetInfo();
        private ITarget currentTarget;

        public TargetServiceIde()
        {
            this.Name = "Target Service Tool";
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ITargetInfo CurrentTargetInfo => this.targetInfo;

        public ITarget CurrentTarget
        {
            get => this.currentTarget;
            set
            {
                // Setting the same target again raises no change.
                if (this.currentTarget == value)
                {
                    return;
                }

                this.currentTarget = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(CurrentTargetPropertyName));
            }
        }

        public ITarget[] Targets => this.targets.ToArray();

        public TargetPlatform GetCurrentTargetPlatform()
        {
            return this.currentTarget.Id;
        }

        public void SetCurrentTarget(TargetPlatform target, TargetPlatformVersion targetPlatFormVersion = TargetPlatformVersion.None)
        {
            this.CurrentTarget = this.GetTarget(target, targetPlatFormVersion);
        }

        public ITarget GetTarget(TargetPlatform targetPlatform, TargetPlatformVersion targetPlatformVersion)
        {
            var target = this.targets.FirstOrDefault(t => t.Id == targetPlatform && t.PlatformVersion == targetPlatformVersion);
            if (target == null)
            {
                var name = targetPlatformVersion == TargetPlatformVersion.None ? targetPlatform.ToString() : targetPlatform + " " + targetPlatformVersion;
                target = new Target(targetPlatform, targetPlatformVersion, name, name + ProjectFileExtension);
                this.targets.Add(target);
            }

            return target;
        }

        protected override void RegisterServices()
        {
            this.RegisterService<ITargetService>(this);
            base.RegisterServices();
        }
    }
}
