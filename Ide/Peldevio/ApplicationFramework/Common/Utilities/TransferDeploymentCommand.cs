namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// One deployment command row: a command type, its argument string and optional display text.
    /// </summary>
    public class TransferDeploymentCommand : PriorityRow
    {
        private TransferCommandType commandType;

        private string arguments;

        private string displayText;

        #region Constructors

        /// <summary>
        /// Creates a new deployment command.
        /// </summary>
        public TransferDeploymentCommand()
        {
        }

        /// <summary>
        /// Creates a new deployment command with specified command type and arguments.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        /// <param name="arguments">The command arguments.</param>
        /// <param name="displayText">The description of the command.</param>
        public TransferDeploymentCommand(TransferCommandType commandType, string arguments, string displayText = "")
        {
            this.commandType = commandType;
            this.arguments = arguments;
            this.displayText = displayText;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the command type.
        /// </summary>
        public TransferCommandType CommandType
        {
            get { return this.commandType; }

            // Every setter raises a change notification with the property name as a literal
            // string, so renaming a property means updating that string as well.
            set
            {
                this.commandType = value;
                this.NotifyPropertyChanged("CommandType");
            }
        }

        public string Arguments
        {
            get { return this.arguments; }

            set
            {
                this.arguments = value;
                this.NotifyPropertyChanged("Arguments");
            }
        }

        public string DisplayText
        {
            get { return this.displayText; }

            set
            {
                this.displayText = value;
                this.NotifyPropertyChanged("DisplayText");
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Clones this TransferDeploymentCommand instance.
        /// </summary>
        /// <returns>Clone instance of TransferDeploymentCommand.</returns>
        protected override object Clone()
        {
            // The clone shares the same CommandType instance, because the reference is passed
            // rather than a new object.
            return new TransferDeploymentCommand(this.CommandType, this.Arguments, this.DisplayText);
        }
        #endregion
    }
}
