/*
 * Declares building a named project's items, synchronously or as a task, along with per-item code
 * and resource generation and publishing to a folder. Events report a build's start, completion,
 * failure, cancellation and each item's completion, and BuildResult holds the compiler results.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IBuildService
    {
        void Build(string projectName, IList<IProjectItem> projectItems);
        void GenerateCode(IProjectItem projectItem);
        void GenerateResources(IProjectItem projectItem);
        CompilerResults BuildResult { get; }
        event EventHandler BuildStarted;
        event EventHandler BuildCompleted;
        event EventHandler<BuildFailedEventArgs> BuildFailed;
        /// <summary>
        /// Indicate wether we are in build process or not
        /// </summary>
        bool IsBuilding { get; }

        /// <summary>
        /// Returns two unnamed flags. IProjectItem.BuildAsync returns the same tuple shape with the
        /// names success and isPublishSuccessful.
        /// </summary>
        Task<(bool, bool)> BuildAsync(string projectName, IList<IProjectItem> projectItems);

        Task<bool> PublishAsync(string toFolder);

        void GenerateCode(IProjectItem projectItem, bool force);

        bool RequiresBuild();

        string GetExecutablePath();

        event EventHandler ProjectItemBuildCompleted;

        event EventHandler BuildCanceled;
    }
}
