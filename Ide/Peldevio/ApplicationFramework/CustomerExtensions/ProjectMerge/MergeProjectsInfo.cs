/*
 * Bundles the inputs of one merge: the template project, the extension project, the target
 * terminal and the output folder. The merger, its validator and its file persister all receive
 * this object.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System.IO;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge
{   
    public class MergeProjectsInfo
    {
        public MergeProjectsInfo(ProjectInfo templateInfo, ProjectInfo extensionInfo, ITerminal targetInfo, string outputFolderPath)
        {
            TemplateInfo = templateInfo;
            ExtensionInfo = extensionInfo;
            TargetInfo = targetInfo;
            OutputFolderPath = outputFolderPath;
        }

        public ProjectInfo TemplateInfo { get; private set; }
        public ProjectInfo ExtensionInfo { get; private set; }
        public ITerminal TargetInfo { get; private set; }
        public string OutputFolderPath { get; }
        /// <summary>
        /// Derived on each read from OutputFolderPath, so "C:\out" gives "C:\out\tmp", a folder
        /// inside the output folder.
        /// </summary>
        public string TemporaryWorkingFolder => Path.Combine(OutputFolderPath, "tmp");
    }
}
