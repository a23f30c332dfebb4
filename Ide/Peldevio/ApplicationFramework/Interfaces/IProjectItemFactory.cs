/*
 * Creates designers and typed groups, copies a designer file to a new path, and imports a designer
 * from a file, with a flag for converting it. Group creation is announced through GroupCreated,
 * with the new item in the event arguments.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IProjectItemFactory
    {
        IProjectItem CreateDesigner(Type designerType);

        /// <summary>
        /// Use if ProjectItem has not been initialized already
        /// </summary>
        /// <param name="parentProjectItem"></param>
        /// <param name="designerType"></param>
        /// <param name="hidden"></param>
        /// <returns></returns>
        IDesignerProjectItem CreateDesigner(IProjectItem parentProjectItem, Type designerType, bool hidden);

        /// <summary>
        /// Like the three-argument overload, with an explicit name for the new designer item.
        /// </summary>
        IDesignerProjectItem CreateDesigner(IProjectItem parentProjectItem, Type designerType, bool hidden, string name);

        void CopyDesigner(string sourceFilePath, string destFilePath);
        event EventHandler<ProjectItemFactoryEventArgs> GroupCreated;

        IProjectItem CreateGroup<TGroupType>(string group) where TGroupType : IProjectItem;

        IProjectItem ImportDesigner(string filePath, string newName, bool convertImportIfNeeded);
    }
}
