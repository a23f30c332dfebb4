using System;
using System.ComponentModel.Design;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    internal class ImmediateMenuCommand : MenuCommand
    {
        private readonly EventHandler _queryCommand;

        /// <summary>
        ///   Creates a new ImmediateMenuCommand.
        /// </summary>
        public ImmediateMenuCommand(EventHandler queryCommand, EventHandler invokeHandler, CommandID Id)
            : base(invokeHandler, Id)
        {
            _queryCommand = queryCommand;
        }

        /// <summary>
        ///   Overrides standard menu command OleStatus property.
        ///   We ask our service if the command is supported and enabled and
        ///   reflect that in the Supported and Enabled property.
        /// </summary>
        public override int OleStatus
        {
            get
            {
                // The callback can set Enabled or Supported before the base status is computed
                // from them.
                if (_queryCommand != null)
                    _queryCommand(this, EventArgs.Empty);

                return base.OleStatus;
            }
        }
    }
}
