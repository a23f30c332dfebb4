using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ComponentLibrary;
using Peldevio.ApplicationFramework.Tools.Settings;

namespace Peldevio.ApplicationFramework.Controls.ComponentLibrary.Model
{
    /// <summary>
    /// The component library on disc: the component files (zip archives) under the component
    /// library folder of the current public documents, the folder the component library tool
    /// imports the previous version's components into. Subfolders are the categories; a component
    /// added here goes into the default category.
    /// </summary>
    public class ComponentRepository : IComponentRepository
    {
        private string RootPath => ComponentLibraryTool.NewUserDocumentsPath;

        private string DefaultCategoryPath => Path.Combine(ImportProductSettings.Instance.CurrentPublicDocumentsPath,
            AppData.ComponentLibraryDefaultCategory.Replace('\\', Path.DirectorySeparatorChar));

        public IEnumerable<IComponentInfo> Components
        {
            get
            {
                if (!Directory.Exists(RootPath))
                {
                    return Enumerable.Empty<IComponentInfo>();
                }
                return Directory.GetFiles(RootPath, AppData.FilePattern, SearchOption.AllDirectories)
                    .Where(ComponentLibraryHelper.IsComponentLibraryFile)
                    .Select(path => (IComponentInfo)new ComponentInfo(path))
                    .ToList();
            }
        }

        /// <summary>
        /// Copies a component file into the default category; an existing component of that name
        /// is not overwritten (the copy fails).
        /// </summary>
        public IComponentInfo AddComponent(string filePath)
        {
            Directory.CreateDirectory(DefaultCategoryPath);
            string target = Path.Combine(DefaultCategoryPath, Path.GetFileName(filePath));
            File.Copy(filePath, target);
            return new ComponentInfo(target);
        }
    }
}
