// Stand-in for the event arguments of the WiX Burn bootstrapper application API (not served): what the engine reports at each step.
using System;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>Arguments whose handler may answer with a <see cref="Bootstrapper.Result"/>.</summary>
    public abstract class ResultEventArgs : EventArgs
    {
        public Result Result { get; set; }
    }

    /// <summary>Arguments of a step that ends with an HRESULT status.</summary>
    public abstract class StatusEventArgs : EventArgs
    {
        protected StatusEventArgs(int status)
        {
            Status = status;
        }

        public int Status { get; private set; }
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public class ShutdownEventArgs : ResultEventArgs
    {
    }

    public class DetectBeginEventArgs : ResultEventArgs
    {
        public DetectBeginEventArgs(bool installed, int packageCount)
        {
            Installed = installed;
            PackageCount = packageCount;
        }

        public bool Installed { get; private set; }

        public int PackageCount { get; private set; }
    }

    public class DetectPackageCompleteEventArgs : StatusEventArgs
    {
        public DetectPackageCompleteEventArgs(string packageId, int status, PackageState state)
            : base(status)
        {
            PackageId = packageId;
            State = state;
        }

        public string PackageId { get; private set; }

        public PackageState State { get; private set; }
    }

    public class DetectCompleteEventArgs : StatusEventArgs
    {
        public DetectCompleteEventArgs(int status)
            : base(status)
        {
        }
    }

    public class PlanPackageBeginEventArgs : ResultEventArgs
    {
        public PlanPackageBeginEventArgs(string packageId, RequestState state)
        {
            PackageId = packageId;
            State = state;
        }

        public string PackageId { get; private set; }

        public RequestState State { get; set; }
    }

    public class PlanCompleteEventArgs : StatusEventArgs
    {
        public PlanCompleteEventArgs(int status)
            : base(status)
        {
        }
    }

    public class ApplyCompleteEventArgs : StatusEventArgs
    {
        public ApplyCompleteEventArgs(int status, ApplyRestart restart)
            : base(status)
        {
            Restart = restart;
        }

        public ApplyRestart Restart { get; private set; }

        public Result Result { get; set; }
    }

    public class ExecutePackageBeginEventArgs : ResultEventArgs
    {
        public ExecutePackageBeginEventArgs(string packageId, bool shouldExecute)
        {
            PackageId = packageId;
            ShouldExecute = shouldExecute;
        }

        public string PackageId { get; private set; }

        public bool ShouldExecute { get; private set; }
    }

    public class ExecutePackageCompleteEventArgs : StatusEventArgs
    {
        public ExecutePackageCompleteEventArgs(string packageId, int status, ApplyRestart restart)
            : base(status)
        {
            PackageId = packageId;
            Restart = restart;
        }

        public string PackageId { get; private set; }

        public ApplyRestart Restart { get; private set; }

        public Result Result { get; set; }
    }

    public class ExecuteProgressEventArgs : ResultEventArgs
    {
        public ExecuteProgressEventArgs(string packageId, int progressPercentage, int overallPercentage)
        {
            PackageId = packageId;
            ProgressPercentage = progressPercentage;
            OverallPercentage = overallPercentage;
        }

        public string PackageId { get; private set; }

        public int ProgressPercentage { get; private set; }

        public int OverallPercentage { get; private set; }
    }

    public class ExecuteMsiMessageEventArgs : ResultEventArgs
    {
        public ExecuteMsiMessageEventArgs(string packageId, string message)
        {
            PackageId = packageId;
            Message = message;
        }

        public string PackageId { get; private set; }

        public string Message { get; private set; }
    }

    public class ErrorEventArgs : ResultEventArgs
    {
        public ErrorEventArgs(ErrorType errorType, string packageId, int errorCode, string errorMessage)
        {
            ErrorType = errorType;
            PackageId = packageId;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }

        public ErrorType ErrorType { get; private set; }

        public string PackageId { get; private set; }

        public int ErrorCode { get; private set; }

        public string ErrorMessage { get; private set; }
    }

    public class RestartRequiredEventArgs : EventArgs
    {
        public RestartRequiredEventArgs(string packageId)
        {
            PackageId = packageId;
        }

        public string PackageId { get; private set; }

        /// <summary>Set by the handler to restart the computer.</summary>
        public bool Restart { get; set; }
    }

    public class ProgressEventArgs : ResultEventArgs
    {
        public ProgressEventArgs(int progressPercentage, int overallPercentage)
        {
            ProgressPercentage = progressPercentage;
            OverallPercentage = overallPercentage;
        }

        public int ProgressPercentage { get; private set; }

        public int OverallPercentage { get; private set; }
    }
}
