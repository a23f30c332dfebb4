/*
 * Keeps output-window text in two parallel forms: Output holds one entry per printed message, and
 * OutputText holds the same messages with a newline after each. Print, PrintString and
 * PrintStringCollection all end in AppendMessage, which updates both. Clear and ClearCommand both
 * go through ClearOutputWindow, which empties both. OutputText raises PropertyChanged so a bound
 * view refreshes, while Output reports changes through its own collection events.
 */
namespace Peldevio.ApplicationFramework.Tools.OutputWindow
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Input;
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Interfaces;

    public class OutputWindowViewModel : INotifyPropertyChanged, IOutputWindowService
    {
        private string outputText;

        private readonly ObservableCollection<string> output;

        private readonly ICommand clearCommand;

        public ObservableCollection<string> Output => output;

        public string OutputText
        {
            get => outputText;
            set
            {
                // Skipping equal values avoids raising PropertyChanged when nothing changed, for
                // example when clearing an already empty window.
                if(outputText == value)
                {
                    return;
                }

                outputText = value;
                OnPropertyChanged(nameof(OutputText));
            }
        }

        public ICommand ClearCommand => clearCommand;

        public OutputWindowViewModel()
        {
            output = new ObservableCollection<string>();
            clearCommand = new DelegateCommand(ClearOutputWindow, null);
        }

        public void PrintString(string message)
        {
            // Blank or whitespace-only single messages are dropped here. Collections are not
            // filtered this way.
            if( string.IsNullOrWhiteSpace(message))
            {
                return;
            }

            AppendMessage(message);
        }

        public void PrintStringCollection(IEnumerable<string> messages)
        {
            if(messages == null)
            {
                return;
            }

            // A collection becomes one entry, so ["a", "b"] is added as "a" + NewLine + "b". An
            // empty collection adds an empty entry.
            var message = string.Join(Environment.NewLine, messages);
            AppendMessage(message);
        }

        private void AppendMessage(string message)
        {
            output.Add(message);
            // Concatenation rebuilds the whole string on each message. Printing "a" and then "b"
            // gives "a\nb\n", using the platform newline.
            OutputText = OutputText + message + Environment.NewLine;
        }

        private void ClearOutputWindow()
        {
            output.Clear();
            OutputText = string.Empty;
        }

        #region Notification implementation

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            var eventHandler = PropertyChanged;
            if(eventHandler == null)
            {
                return;
            }

            eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// One message is printed as a line of its own, several as one entry; no message prints
        /// nothing (a caller printing one line per skipped item may have none).
        /// </summary>
        public void Print(params string[] message)
        {
            if (message == null || message.Length == 0)
            {
                return;
            }

            // A lone message goes through PrintString, so it gets the blank-message check.
            if (message.Length == 1)
            {
                PrintString(message[0]);
                return;
            }

            PrintStringCollection(message);
        }

        public void Clear()
        {
            ClearOutputWindow();
        }
    }
}
