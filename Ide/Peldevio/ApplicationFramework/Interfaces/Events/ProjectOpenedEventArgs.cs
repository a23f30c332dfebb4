/*
 * Event data giving the origin of an opened project as a ProjectOriginEnum value, set in the
 * constructor and read-only afterwards.
 */
using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Interfaces.Events
{
    public class ProjectOpenedEventArgs : EventArgs
    {
        public ProjectOpenedEventArgs(ProjectOriginEnum projectOrigin)
        {
            ProjectOrigin = projectOrigin;
        }

        public ProjectOriginEnum ProjectOrigin { get; private set; }
    }
}
