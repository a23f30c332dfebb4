// Stand-in for the WiX Burn BootstrapperApplication base class (not served): the installer UI derives from it; the engine raises its events.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>The user interface of a bundle, run by the engine.</summary>
    public abstract class BootstrapperApplication
    {
        protected BootstrapperApplication()
        {
            Engine = new Engine(this);
            Command = new Command(LaunchAction.Install, Display.Full, RelationType.None, ResumeType.None);
        }

        public Engine Engine { get; private set; }

        public Command Command { get; internal set; }

        public event EventHandler<StartupEventArgs> Startup;
        public event EventHandler<ShutdownEventArgs> Shutdown;
        public event EventHandler<DetectBeginEventArgs> DetectBegin;
        public event EventHandler<DetectPackageCompleteEventArgs> DetectPackageComplete;
        public event EventHandler<DetectCompleteEventArgs> DetectComplete;
        public event EventHandler<PlanPackageBeginEventArgs> PlanPackageBegin;
        public event EventHandler<PlanCompleteEventArgs> PlanComplete;
        public event EventHandler<ApplyCompleteEventArgs> ApplyComplete;
        public event EventHandler<ExecutePackageBeginEventArgs> ExecutePackageBegin;
        public event EventHandler<ExecutePackageCompleteEventArgs> ExecutePackageComplete;
        public event EventHandler<ExecuteProgressEventArgs> ExecuteProgress;
        public event EventHandler<ExecuteMsiMessageEventArgs> ExecuteMsiMessage;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<RestartRequiredEventArgs> RestartRequired;
        public event EventHandler<ProgressEventArgs> Progress;

        /// <summary>Starts the application: startup, <see cref="Run"/>, shutdown.</summary>
        public void Start(Command command)
        {
            Command = command;
            OnStartup(new StartupEventArgs());
            Run();
            OnShutdown(new ShutdownEventArgs());
        }

        /// <summary>The application's main loop; it ends by calling <see cref="Bootstrapper.Engine.Quit"/>.</summary>
        protected abstract void Run();

        protected virtual void OnStartup(StartupEventArgs args)
        {
            Startup?.Invoke(this, args);
        }

        protected virtual void OnShutdown(ShutdownEventArgs args)
        {
            Shutdown?.Invoke(this, args);
        }

        protected virtual void OnProgress(ProgressEventArgs args)
        {
            Progress?.Invoke(this, args);
        }

        internal void RaiseDetectBegin(DetectBeginEventArgs args) => DetectBegin?.Invoke(this, args);

        internal void RaiseDetectComplete(DetectCompleteEventArgs args) => DetectComplete?.Invoke(this, args);

        internal void RaisePlanComplete(PlanCompleteEventArgs args) => PlanComplete?.Invoke(this, args);

        internal void RaiseApplyComplete(ApplyCompleteEventArgs args) => ApplyComplete?.Invoke(this, args);

    }
}
