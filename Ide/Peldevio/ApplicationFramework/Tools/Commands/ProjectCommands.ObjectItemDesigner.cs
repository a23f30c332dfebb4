using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Commands
{
    internal partial class ProjectCommands
    {
        /// <summary>
        /// The designer of the given name that holds an object of the given type; when the project
        /// has none, a new designer of that type is added under the name.
        /// </summary>
        internal IDesignerProjectItem GetObjectItemDesigner(Type objectType, string name, bool show)
        {
            var existingDesigner = ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(name) as IDesignerProjectItem;
            if (existingDesigner?.ContainedObject != null && existingDesigner.ContainedObject.GetType() == objectType)
            {
                return existingDesigner;
            }

            return AddNewDesigner(objectType, name, show);
        }
    }
}
