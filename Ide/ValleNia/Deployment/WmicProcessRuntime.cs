/*
 * Runs wmic.exe to list installed updates and hands its redirected output to a WmicQfeParser,
 * whose collection then answers whether a hotfix ID is present. Each load or query starts a new
 * process and replaces Parser. The Async variants run the same work on a task.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ValleNia.Deployment
{
    public class WmicProcessRuntime
    {
        private const string WmicFileName = "wmic.exe";

        /// <summary>
        /// load all QFE entries as Name=Value lines
        /// </summary>
        private const string QuickFixEngineeringCommand = "qfe get /value";

        /// <summary>
        /// load all KB Hotfix Ids
        /// </summary>
        private const string QfeHotfixCommand = "qfe get hotfixid";

        /// <summary>
        /// Null until the first load; after that it holds only the most recent run's results.
        /// </summary>
        public WmicQfeParser Parser { get; private set; }

        public Task<bool> QueryHotfixIdInstalledAsync(string hotfixId)
        {
            return Task.Factory.StartNew(() => QueryHotfixIdInstalled(hotfixId));
        }

        public bool QueryHotfixIdInstalled(string hotfixId)
        {
            // Reloads before searching. The match is exact and case-sensitive, and when no entries
            // load, the result is false without a search.
            return LoadInstalledHotfixes() > 0 && Parser.QfeInfoCollection.Any(x => x.HotfixId == hotfixId);
        }

        public Task<int> LoadInstalledHotfixesAsync()
        {
            return Task.Factory.StartNew<int>(LoadInstalledHotfixes);
        }

        public int LoadInstalledHotfixes()
        {
            Process proc = CreateProcess();
            proc.StartInfo.Arguments = QuickFixEngineeringCommand;
            proc.Start();
            // The parser reads standard output to its end before WaitForExit, so the child cannot
            // block on a full output pipe while this thread waits.
            Parser = new WmicQfeParser(proc.StandardOutput);
            proc.WaitForExit();
            return Parser.QfeInfoCollection.Count;
        }

        private static Process CreateProcess()
        {
            var proc = new Process
            {
                StartInfo =
                {
                    CreateNoWindow = true,
                    FileName = WmicFileName,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    Verb = "runas"
                }
            };

            return proc;
        }
    }
}
