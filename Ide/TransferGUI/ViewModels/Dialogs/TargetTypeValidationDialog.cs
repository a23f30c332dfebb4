/*
 * Holds the state of a dialog that lists transfer targets incompatible with the project's target
 * type, giving each target a bool flag and a formatted message for binding. Each settable property
 * raises change notification only when its value changes, with property names taken from
 * StringTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using TransferGUI.Resources;

namespace TransferGUI.ViewModels.Dialogs
{
    class TargetTypeValidationDialog : DialogViewModel
    {
        private IDictionary<TransferPanelState, bool> _incompatibleTargets;
        private ICollection<TransferPanelState> _targetsConfirmedToContinue;
        private string _projectTargetType;
        private ICommand _confirmCommand;

        public TargetTypeValidationDialog(ICollection<TransferPanelState> incompatibleTargets, string projectTargetType)
        {
            // Each target starts mapped to true. ToDictionary throws ArgumentException if two
            // targets compare equal. The confirmed list and the confirm command stay null until
            // they are assigned.
            IncompatibleTargets = incompatibleTargets.ToDictionary(t => t, t => true);
            ProjectTargetType = projectTargetType;
        }
        public IDictionary<TransferPanelState, bool> IncompatibleTargets
        {
            get => _incompatibleTargets;
            set
            {
                // Equals skips the notification when the same dictionary is assigned again.
                if (Equals(_incompatibleTargets, value))
                    return;

                _incompatibleTargets = value;
                RaisePropertyChanged(StringTable.Lookup(35802));
            }
        }
        public ICollection<TransferPanelState> TargetsConfirmedToContinue
        {
            get => _targetsConfirmedToContinue;
            set
            {
                if (Equals(_targetsConfirmedToContinue, value))
                    return;

                _targetsConfirmedToContinue = value;
                RaisePropertyChanged(StringTable.Lookup(35790));
            }
        }
        public string ProjectTargetType
        {
            get => _projectTargetType;
            set
            {
                // The comparison is ordinal, so a change only in letter case still raises
                // notification.
                if (string.Equals(_projectTargetType, value, StringComparison.Ordinal))
                    return;

                _projectTargetType = value;
                RaisePropertyChanged(StringTable.Lookup(35819));
                RaisePropertyChanged(StringTable.Lookup(35869));
            }
        }
        /// <summary>
        /// This text is rebuilt on each read, with ProjectTargetType as the format's first
        /// argument, so it has no setter or notification of its own.
        /// </summary>
        public string IncompatibleTargetTypeMessage =>
            string.Format(TransferTexts.Target_Incompatibility_Message, ProjectTargetType);
        public ICommand Confirm
        {
            get => _confirmCommand;
            set
            {
                if (Equals(_confirmCommand, value))
                    return;

                _confirmCommand = value;
                RaisePropertyChanged(StringTable.Lookup(35899));
            }
        }
    }
}
