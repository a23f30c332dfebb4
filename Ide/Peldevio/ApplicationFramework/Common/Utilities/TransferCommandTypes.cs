using System.Collections.ObjectModel;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Fixed list of the commands that a package transfer can use, built once per instance in the
    /// constructor.
    /// </summary>
    public class TransferCommandTypes
    {
        private static TransferCommandTypes instance;

        private ObservableCollection<TransferCommandType> collection;

        /// <summary>
        /// Creates a new list of command types.
        /// </summary>
        public TransferCommandTypes()
        {
            this.InitializeObservableCollection();
        }

        /// <summary>
        /// Gets all available types, that can be used for a package transfer.
        /// </summary>
        public ObservableCollection<TransferCommandType> Collection
        {
            get
            {
                return this.collection;
            }
        }

        /// <summary>
        /// Gets a single instance of the TransferCommandTypes class.
        /// </summary>
        public static TransferCommandTypes Instance
        {
            // Lazy creation with no lock: two threads reaching this at the same time can each
            // build an instance, and one of them is discarded.
            get
            {
                if (instance == null)
                {
                    instance = new TransferCommandTypes();
                }

                return instance;
            }
        }

        #region Private methods

        /// <summary>
        /// Initializes the collection.
        /// </summary>
        private void InitializeObservableCollection()
        {
            // create observable collection
            this.collection = new ObservableCollection<TransferCommandType>();

            // add commands
            this.collection.Add(this.CreateCommandStandby());
            // The order of adding is the order shown in bound lists: Standby, then Copy, then
            // Execute.
            this.collection.Add(this.CreateCommandCopy());
            this.collection.Add(this.CreateCommandExecute());
        }

        /// <summary>
        /// Creates the command type copy.
        /// </summary>
        /// <returns>The new command.</returns>
        private TransferCommandType CreateCommandCopy()
        {
            return this.CreateCommand(TransferCommandTypeEnum.Copy, Strings.Copy, Strings.CopyDescription);
        }

        /// <summary>
        /// Creates the command type execute.
        /// </summary>
        /// <returns>The new command.</returns>
        private TransferCommandType CreateCommandExecute()
        {
            return this.CreateCommand(TransferCommandTypeEnum.Execute, Strings.Execute, Strings.ExecuteDescription);
        }

        /// <summary>
        /// Creates the command type standby.
        /// </summary>
        /// <returns>The new command.</returns>
        private TransferCommandType CreateCommandStandby()
        {
            return this.CreateCommand(TransferCommandTypeEnum.Standby, Strings.Standby, Strings.StandbyDescription);
        }

        /// <summary>
        /// Creates the command with a specified name and command type.
        /// </summary>
        /// <param name="commandTypeEnum">The command type.</param>
        /// <param name="name">The name of the command.</param>
        /// <param name="description">The description of the command.</param>
        /// <returns>The new command.</returns>
        private TransferCommandType CreateCommand(TransferCommandTypeEnum commandTypeEnum, string name, string description)
        {
            // The names and descriptions come from the localized string resources, so they follow
            // the culture that is active when the list is first built.
            return new TransferCommandType { TransferCommand = commandTypeEnum, Name = name, Description = description };
        }
        #endregion
    }
}
