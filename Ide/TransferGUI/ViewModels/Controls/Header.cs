using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// Represents the viewmodel for a header UI element.
    /// </summary>
    internal class Header : ObservableBase
    {
        /// <summary>
        /// Gets or sets the image source used by the header.
        /// </summary>
        public ControlTemplate? ImageSrc
        {
            get => field;
            set
            {
                // Compares by reference or by the template's own Equals, so assigning the same
                // template again raises no notification.
                if (Equals(field, value)) return;

                field = value;
                RaisePropertyChanged(nameof(ImageSrc));
            }
        }

        /// <summary>
        /// Gets or sets the main title text displayed by the header.
        /// </summary>
        public string? Title
        {
            get => field;
            set
            {
                // Ordinal comparison means a change in letter case alone still counts as a new
                // title and raises a notification.
                if (string.Equals(field, value, StringComparison.Ordinal)) return;

                field = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Gets or sets the subtitle text displayed by the header.
        /// </summary>
        public string? Subtitle
        {
            get => field;
            set
            {
                // Same ordinal rule as the title; null and empty are treated as different values.
                if (string.Equals(field, value, StringComparison.Ordinal)) return;

                field = value;
                RaisePropertyChanged(nameof(Subtitle));
            }
        }

        /// <summary>
        /// Gets or sets the command used to close the associated window.
        /// </summary>
        public ICommand CloseWindow
        {
            get => field;
            set
            {
                // Reassigning the same command instance is ignored, so bindings are not refreshed
                // for nothing.
                if (Equals(field, value)) return;

                field = value;
                RaisePropertyChanged(nameof(CloseWindow));
            }
        }
    }
}
