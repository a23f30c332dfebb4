using System;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Command paramerter event message arguments to raise event for the command changed.
    /// This is use to register after the command is changed or lost focus to perform the menu or global setter respectively.    
    /// </summary>
    public class CommandParameterEventArgs : EventArgs
    {
        /// <summary>
        /// The parameter may be null; it is stored as given.
        /// </summary>
        public CommandParameterEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        #region public member variable

        public object Parameter
        {
            get;
            // Private setter keeps the parameter fixed once the event is raised.
            private set;
        }

        #endregion

    }
}
