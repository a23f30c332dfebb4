/*
 * Checks a typed COM port number for an add dialog and raises AddSucceeded when the add command
 * runs. The command is enabled only when the text parses to a number from 1 up to
 * Constants.MaxNumberOfPorts that is not one of the ports given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Tools.Utilities;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class AddComPortDialogViewModel
    {
        private static readonly int maxPortNumber = Constants.MaxNumberOfPorts;
        private readonly HashSet<int> existingPorts;
        private string portNumberText = string.Empty;
        private readonly ICommand addCommand;

        public event System.Action AddSucceeded;

        public AddComPortDialogViewModel(IEnumerable<int> existingPorts)
        {
            // The ports are copied into a set when the view model is built, so ports added to the
            // caller's collection later are not seen.
            this.existingPorts = new HashSet<int>(existingPorts);
            addCommand = new Peldevio.ApplicationFramework.Tools.Utilities.RelayCommand(OnAddCommand, IsAddEnabled);
        }

        public string PortNumberText
        {
            get => portNumberText;
            // Null is stored as empty text, and PortNumber maps empty text to -1.
            set => portNumberText = value ?? string.Empty;
        }

        /// <summary>
        /// Text that does not parse gives -1, and the range check in IsAddEnabled rejects it. For
        /// example, "abc" gives -1 and "0" gives 0, so both disable the command.
        /// </summary>
        public int PortNumber => int.TryParse(portNumberText, out var number) ? number : -1;

        public ICommand AddCommand => addCommand;

        private bool IsAddEnabled()
        {
            if (PortNumber > 0 && PortNumber <= maxPortNumber)
            {
                return !existingPorts.Contains(PortNumber);
            }
            
            return false;
        }

        private void OnAddCommand()
        {
            var handler = AddSucceeded;
            handler?.Invoke();
        }
    }
}
