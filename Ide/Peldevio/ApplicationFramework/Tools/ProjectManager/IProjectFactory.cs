/*
 * Creates, opens, saves and checks projects, and packs a project into or unpacks it from a
 * compressed file protected by a password. Open failures are reported through ProjectOpenFailed.
 */
using System;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public interface IProjectFactory
    {
        event EventHandler<ActivityFailedEventArgs> ProjectOpenFailed;
        IProject CreateProject();
        /// <summary>
        /// Besides the project, the out flag tells whether conversion during opening marked it
        /// dirty.
        /// </summary>
        IProject OpenProject(string filename, out bool isProjectDirtyByConversion);
        bool SaveProject(IProject project, string filename);
        bool CheckProjectExists(string filePath);
        void CompressProject(ITargetInfo currentTarget, string compressedFilePath, string encryptionPassword);
        /// <summary>
        /// Omitting wipeDestinationFolder passes true.
        /// </summary>
        string ExpandCompressedProject(string compressedFilePath, string decryptionPassword, string destinationFolderPath, bool wipeDestinationFolder = true);
    }
}
