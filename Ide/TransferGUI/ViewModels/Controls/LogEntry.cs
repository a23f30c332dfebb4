using Transfer;
using System.Windows.Media;
using System;
using System.Collections.Generic;

namespace TransferGUI.ViewModels.Controls
{
    /// <summary>
    /// Represents a log entry.
    ///</summary>
    internal class LogEntry : ObservableBase, IEquatable<LogEntry>
    {
        /// <summary>
        /// Gets or sets the timestamp of the log entry.
        /// </summary>
        public DateTime TimeStamp
        {
            get => field;
            set
            {
                if (EqualityComparer<DateTime>.Default.Equals(field, value)) return;

                field = value;
                RaisePropertyChanged(nameof(TimeStamp));
                // AssembledMessage is computed from the timestamp, so bindings to it must be told
                // to refresh as well.
                RaisePropertyChanged(nameof(AssembledMessage));
            }
        }

        /// <summary>
        /// Gets or sets the content of the log entry.
        /// </summary>
        public string? Message
        {
            get => field;
            set
            {
                if (string.Equals(field, value, StringComparison.Ordinal)) return;

                field = value;
                RaisePropertyChanged(nameof(Message));
                // The message is part of AssembledMessage, so that computed property is refreshed
                // together with it.
                RaisePropertyChanged(nameof(AssembledMessage));
            }
        }

        /// <summary>
        /// Gets or sets the log status of the log entry.
        /// </summary>
        public TransferStatus LogItemType
        {
            get => field;
            set
            {
                if (field == value) return;

                field = value;
                RaisePropertyChanged(nameof(LogItemType));
                // Color is derived from the status, so it is refreshed whenever the status
                // changes.
                RaisePropertyChanged(nameof(Color));
            }
        }

        /// <summary>
        /// Gets the assembled log content.
        /// </summary>
        public string AssembledMessage => $"[{TimeStamp}] - {Message}";

        /// <summary>
        /// Gets the color associated with the current log status.
        /// </summary>
        public Brush Color => (LogItemType) switch
        {
            TransferStatus.Failure or TransferStatus.FailureEvent => Brushes.Red,
            TransferStatus.Success or TransferStatus.SuccessEvent => Brushes.Green,
            _ => Brushes.Black
        };

        public override bool Equals(object? obj)
        {
            return obj is LogEntry entry && IsSameEntry(this, entry);
        }

        public bool Equals(LogEntry? other)
        {
            return IsSameEntry(this, other);
        }

        /// <summary>
        /// Two entries are equal only when the timestamp, the message (compared ordinally) and the
        /// status all match; null on either side is never equal, so a null compared with a null
        /// also gives false.
        /// </summary>
        public static bool IsSameEntry(LogEntry? first, LogEntry? second)
        {
            if (first is null || second is null) return false;

            if (first.TimeStamp != second.TimeStamp) return false;
            if (first.Message != second.Message) return false;
            if (first.LogItemType != second.LogItemType) return false;

            return true;
        }

        /// <summary>
        /// Computes the hashcode based on the <see cref="TimeStamp"/>, <see cref="Message"/>, and <see cref="LogItemType"/> properties.
        /// </summary>
        public override int GetHashCode()
        {
            // Combines the same three fields that equality uses, so equal entries always hash
            // alike. Overflow is allowed to wrap in the default unchecked context. A null message
            // adds 0 to the hash.
            int hash = 15;
            hash = hash * 16 + TimeStamp.GetHashCode();
            hash = hash * 16 + (Message is not null ? Message.GetHashCode() : 0);
            hash = hash * 16 + (int)LogItemType;

            return hash;
        }
    }
}
