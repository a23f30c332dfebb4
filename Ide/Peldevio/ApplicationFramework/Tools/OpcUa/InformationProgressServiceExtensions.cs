using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.OpcUa
{
    /// <summary>
    /// Stage progress of the OPC UA browse on the information progress service.
    /// </summary>
    internal static class InformationProgressServiceExtensions
    {
        private const string ProcessProgressTaskName = "ProcessProgress";

        /// <summary>
        /// A stage other than 0 shows the browse's progress task (begun once); stage 0 ends it.
        /// </summary>
        public static void ProcessProgress(this IInformationProgressService progressService, int stage, int value = 0, int maximum = 0)
        {
            if (stage == 0)
            {
                progressService.EndTask(ProcessProgressTaskName);
                return;
            }

            if (progressService.CurrentTask?.Name != ProcessProgressTaskName)
            {
                progressService.BeginTask(ProcessProgressTaskName);
            }
        }
    }
}
