/*
 * Root designer that opens MultiLanguageDesignerView and reports to project versioning the
 * resource files of a multi-language component. For each language it lists the resource and
 * designer resource files, plus a text-ID file when the project enables multi-language text IDs.
 * In that case it also adds one invariant text-ID file. The project manager is looked up in the
 * service container on every access.
 */
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    public class MultiLanguageRootDesigner : DesignerBase, IProjectFileVersionProvider
    {
        public MultiLanguageRootDesigner()
            : base(typeof(MultiLanguageDesignerView))
        {
        }

        IMultiLanguageServer MultiLanguageServer => (IMultiLanguageServer)Component;

        /// <summary>
        /// <see cref="IProjectFileVersionProvider.GetVersionedFiles"/> 
        /// </summary>
        protected virtual IList<string> GetVersionedFiles()
        {
            string fileName;
            string fileFullName;
            // If no project is open, the list is returned empty.
            List<string> result = new List<string>();

            if (this.ProjectManager.Project != null)
            {
                string folderPath = this.ProjectManager.Project.FolderPath;

                // Component is cast to the concrete MultiLanguageServer here. Each language adds
                // two paths, or three with text IDs enabled. For example, two languages give 4
                // paths with text IDs disabled, or 2×3+1 = 7 paths with them enabled.
                foreach (ILanguageInfo languageInfo in ((MultiLanguageServer)Component).Languages)
                {
                    fileName = MultiLanguageSerializer.GetFileName<ResourceItem>(languageInfo);
                    fileFullName = Path.Combine(folderPath, fileName);
                    result.Add(fileFullName);

                    fileName = MultiLanguageSerializer.GetFileName<DesignerResourceItem>(languageInfo);
                    fileFullName = Path.Combine(folderPath, fileName);
                    result.Add(fileFullName);

                    if (this.ProjectManager.Project.IsMultiLanguageTextIDsEnabled)
                    {
                        fileName = MultiLanguageSerializer.GetFileName<TextID.TextIDResourceItem>(languageInfo);
                        fileFullName = Path.Combine(folderPath, fileName);
                        result.Add(fileFullName);
                    }
                }

                if (this.ProjectManager.Project.IsMultiLanguageTextIDsEnabled)
                {
                    // The empty name is used for the invariant language. It is added once, outside
                    // the per-language loop, so it is never duplicated.
                    var invariantLanguageInfo = new LanguageInfo() { Name = "" };
                    var invariantResourceItem = MultiLanguageSerializer.GetFileName<TextID.TextIDResourceItem>(invariantLanguageInfo);
                    fileFullName = Path.Combine(folderPath, invariantResourceItem);
                    result.Add(fileFullName);
                }
            }

            return result;
        }

        /// <summary>
        /// Each read of this property resolves the service again, and GetVersionedFiles reads it
        /// several times.
        /// </summary>
        private IProjectManager ProjectManager => ServiceContainerCF.GetService<IProjectManager>();

        #region IProjectFileVersionProvider member

        /// <summary>
        /// Keeps the debugger from stepping into this one-line forwarder.
        /// </summary>
        [DebuggerStepThrough]
        IList<string> IProjectFileVersionProvider.GetVersionedFiles() => this.GetVersionedFiles();

        #endregion
    }
}
