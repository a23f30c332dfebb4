/*
 * Event data carrying one project item, set once in the constructor. It is the argument type of
 * the factory's GroupCreated event.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ProjectItemFactoryEventArgs : EventArgs
    {
        public ProjectItemFactoryEventArgs(IProjectItem projectItem)
        {
            ProjectItem = projectItem;
        }

        public IProjectItem ProjectItem { get; private set; }
    }
}
