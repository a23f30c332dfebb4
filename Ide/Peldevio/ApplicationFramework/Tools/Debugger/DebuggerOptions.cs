using System.ComponentModel;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Debugger
{
    /// <summary>
    /// This class defines the options and attributes for the "DebuggerLoggerTool" selected debugger type.
    /// </summary>
    public class DebuggerOptions
    {
        /// <summary>
        /// The selected debugger type
        /// </summary>
        private DebuggerTypes debuggerType;

        /// <summary>
        /// Used to set the selected debugger type
        /// </summary>
        public enum DebuggerTypes
        {
            /// <summary>
            /// Description texts are meant for display in property grids and dropdowns; renaming
            /// members changes no display text.
            /// </summary>
            [Description("Default Debugger")]
            Default,

            [Description("Custom Debugger")]
            Custom
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DebuggerOptions" /> class.
        /// </summary>
        public DebuggerOptions()
        {
            // Going through the property setter, not the field, fills Debugger and Arguments from
            // the start.
            this.DebuggerType = DebuggerTypes.Default;
        }

        /// <summary>
        /// Used to set the selected debugger type
        /// </summary>
        [Description("Select debugger type")]
        public DebuggerTypes DebuggerType
        {
            get
            {
                return this.debuggerType;
            }

            set
            {
                this.debuggerType = value;
                // Each type change overwrites Debugger and Arguments, so custom values set earlier
                // are lost on any switch, even back to the same type.
                this.SetDebuggerOptions();
            }
        }

        private string debugger;

        /// <summary>
        /// Used to set the selected debugger
        /// </summary>
        [Description("Full path including debugger file name")]
        public string Debugger
        {
            get
            {
                return this.debugger;
            }

            set
            {
                this.debugger = value;
            }
        }

        private string arguments;

        /// <summary>
        /// Used to set the argument String as per the selected debugger
        /// </summary>
        [Description("Arguments (The '%1' argument is where the filename will be inserted.)")]
        public string Arguments
        {
            get
            {
                return this.arguments;
            }

            set
            {
                this.arguments = value;
                // A null value throws here. A value lacking the filename placeholder is wrapped
                // with the format string, so the placeholder always appears once a value is set.
                if (!this.arguments.Contains(DebuggerConstants.Filenameargument))
                {
                    this.arguments = string.Format(DebuggerConstants.ParameterLeftString, this.arguments);
                }
            }
        }

        /// <summary>
        /// Private helper function that sets the debugger as per the selected debugger (DEFAULT or CUSTOM)
        /// </summary>
        private void SetDebuggerOptions()
        {
            if (this.DebuggerType == DebuggerTypes.Default)
            {
                this.SetDefaultDebugger();
            }
            else
            {
                // Custom starts with an empty path for the user to fill in.
                this.Debugger = string.Empty;
            }

            // Set after Debugger in both branches, so the setter's placeholder check also applies
            // to this default.
            this.Arguments = DebuggerConstants.Filenameargument;
        }

        /// <summary>
        /// Gets the associated program for the default format when the selected debugger type is default.
        /// </summary>
        /// <returns>Default debugger</returns>
        public string SetDefaultDebugger()
        {
            // The associated program for the default text format is looked up each time this is
            // called, so the result follows the current Windows file association.
            this.Debugger = FileAssociationHelper.GetAssociatedProgram(DebuggerConstants.DefaultTextFormat);

            return this.Debugger;
        }

        /// <summary>
        /// Return name as per the selected debugger type
        /// </summary>
        /// <returns>The name as per selected debugger type.</returns>
        public override string ToString()
        {
            // Shows one fixed resource text whatever the selected type is, so grids label the
            // object the same way for every type.
            return TextsIde.DebuggerOptions;
        }

        /// <summary>
        /// Which project file the debugger opens.
        /// </summary>
        [Browsable(false)]
        public RunMethodPerspective RunningMethod { get; set; }
    }
}
