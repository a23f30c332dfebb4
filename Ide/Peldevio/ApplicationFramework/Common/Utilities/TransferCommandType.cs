/*
 * Pairs a transfer command value with a display name and description. Equality and hashing use
 * only the command value, so two instances with the same command but different names are equal and
 * hash alike. The parameterless constructor leaves the name and description null, while the
 * one-argument constructor sets them to empty strings.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public class TransferCommandType
    {
        private TransferCommandTypeEnum commandType;

        private string name;

        private string description;

        public TransferCommandType()
        {
        }

        public TransferCommandType(TransferCommandTypeEnum transferCommandType)
        {
            this.commandType = transferCommandType;
            this.name = string.Empty;
            this.description = string.Empty;
        }

        public TransferCommandType(TransferCommandTypeEnum transferCommandType, string name, string description)
        {
            this.commandType = transferCommandType;
            this.name = name;
            this.description = description;
        }

        public TransferCommandTypeEnum TransferCommand
        {
            get
            {
                return this.commandType;
            }

            set
            {
                this.commandType = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        public override string ToString()
        {
            // Returns the name for display, which is null on an instance built with the
            // parameterless constructor and never given a name.
            return this.Name;
        }

        public override bool Equals(object obj)
        {
            TransferCommandType commandTypeToCompare = obj as TransferCommandType;

            // Null and any object that is not a TransferCommandType compare unequal.
            if (commandTypeToCompare == null)
            {
                return false;
            }

            // Name and description are ignored, which keeps equality consistent with the hash of
            // the command value alone.
            return this.TransferCommand == commandTypeToCompare.TransferCommand;
        }

        /// <summary>
        /// The hash comes from the command value, so two equal instances hash alike and
        /// hashed collections find a matching entry.
        /// </summary>
        public override int GetHashCode()
        {
            return this.commandType.GetHashCode();
        }
    }
}
