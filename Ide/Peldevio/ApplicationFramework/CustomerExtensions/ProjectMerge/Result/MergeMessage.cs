/*
 * Holds one severity-tagged merge message and turns its severity into a localized label from the
 * project merge text resources. ToString gives a raw form that uses the enum name instead.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result
{
    public class MergeMessage
    {
        private readonly MergeResultStatusSeverity _severity;
        private readonly string _message;

        public MergeMessage(MergeResultStatusSeverity severity, string message)
        {
            _severity = severity;
            _message = message;
        }

        public MergeResultStatusSeverity Severity => _severity;
        public string Message => _message;

        /// <summary>
        /// Each label matches a single severity value. Error, CriticalError and any other value,
        /// including combined flags such as Info | Warning, fall through to the error label.
        /// </summary>
        public string GetSeverityString()
        {
            switch (Severity)
            {
                case MergeResultStatusSeverity.Success:
                    return ProjectMergeTextsIde.MergeMessage_Success;
                case MergeResultStatusSeverity.Info:
                    return ProjectMergeTextsIde.MergeMessage_Info;
                case MergeResultStatusSeverity.Conflict:
                    return ProjectMergeTextsIde.MergeMessage_Conflict;
                case MergeResultStatusSeverity.Warning:
                    return ProjectMergeTextsIde.MergeMessage_Warning;
                case MergeResultStatusSeverity.Error:
                case MergeResultStatusSeverity.CriticalError:
                default:
                    return ProjectMergeTextsIde.MergeMessage_Error;
            }
        }

        public override string ToString()
        {
            // Uses the enum name, not the localized label, so a warning with message "x" gives
            // "[Warning]x".
            return $"[{Severity}]{Message}";
        }
    }
}
