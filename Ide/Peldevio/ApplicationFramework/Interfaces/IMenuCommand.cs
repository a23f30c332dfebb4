using System;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines a menu command.
    /// </summary>
    public interface IMenuCommand
    {
        /// <summary>
        /// MenuCommandID of the command.
        /// </summary>
        CommandID MenuCommandID { get; set; }

        /// <summary>
        /// Command Text.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Determines whether the command is enabled and can be invoked or not.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Raised when the MenuCommand is invoked.
        /// </summary>
        event EventHandler CommandInvoked;  

        /// <summary>
        /// Method implementing MenuCommand.Invoke event.
        /// </summary>
        void CommandEventHandler(object sender, EventArgs e); 
    }
}
