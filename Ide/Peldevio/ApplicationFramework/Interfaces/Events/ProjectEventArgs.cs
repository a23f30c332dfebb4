/*
 * Event data carrying one project, set in the constructor and read-only to handlers through the
 * private setter.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ProjectEventArgs : EventArgs
    {
        public ProjectEventArgs(IProject project)
        {
            Project = project;
        }

        public IProject Project { get; private set; }
    }
}
