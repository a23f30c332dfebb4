using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger
{
    /// <summary>
    /// Class for a log entry.
    /// </summary>
    [DebuggerDisplay("LogEntry: {Message} ({Level})")]
    public class LogEntry
    {
        private readonly List<string> messageConstants = ConversionLogMessageConstants.GetAllMessageConstants();
        private string messageConstant;

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; internal set; }

        /// <summary>
        /// Gets or sets the message part1.
        /// </summary>
        public string MessagePart1 { get; internal set; }

        /// <summary>
        /// Gets or sets the message part2.
        /// </summary>
        public string MessagePart2 { get; internal set; }

        /// <summary>
        /// Gets or sets the message part3.
        /// </summary>
        public string MessagePart3 { get; internal set; }

        /// <summary>
        /// Gets or sets the message part4.
        /// </summary>
        public string MessagePart4 { get; internal set; }

        /// <summary>
        /// Gets or sets the log entry level.
        /// </summary>
        public LogEntryLevel Level { get; internal set; }

        /// <summary>
        /// Gets or sets the screen.
        /// </summary>
        public string Screen { get; internal set; }

        /// <summary>
        /// Gets the delimiter of messages
        /// </summary>
        public static char Delimiter => ConversionLogMessageConstants.Delimiter;

        

        /// <summary>
        /// Splits the message into parts.
        /// </summary>
        public void SplitMessageIntoParts()
        {
            // Every part is trimmed, so spaces around the delimiter never reach MessagePart1 to
            // MessagePart4.
            var parts = Message.Split(Delimiter).Select(x => x.Trim()).ToList();
            var stolenPart = 0;
            var specialMessage = GetMessageParts(parts);
            if (specialMessage.Count > 1)
            {
                foreach (var part in parts)
                {
                    // When several parts contain the constant, the last one wins, and the list is
                    // changed only after this loop finishes.
                    if (part.Contains(this.messageConstant))
                    {
                        stolenPart = parts.IndexOf(part);
                    }
                }

                // The part that starts with a known constant is replaced by two entries: the
                // constant and the rest of the text. This shifts every later part one place to the
                // right.
                parts.RemoveAt(stolenPart);

                for (int i = specialMessage.Count - 1; i >= 0; i--)
                {
                    parts.Insert(stolenPart, specialMessage[i]);
                }
            }

            // Short messages are moved one slot to the right so that the fixed indexes 0, 1, 4 and
            // 9 line up with the layout of the longer messages.
            if (parts.Count < 9)
            {
                parts.Insert(0, string.Empty);
            }

            // Only indexes 0, 1, 4 and 9 are used, and an index that is missing gives an empty
            // string instead of throwing. For example, with 3 parts, MessagePart1 is empty and
            // MessagePart2 is the original first part.
            this.MessagePart1 = parts.Count > 0 ? parts[0] : string.Empty;
            this.MessagePart2 = parts.Count > 1 ? parts[1] : string.Empty;
            this.MessagePart3 = parts.Count > 4 ? parts[4] : string.Empty;
            this.MessagePart4 = parts.Count > 9 ? parts[9] : string.Empty;
        }

        private List<string> GetMessageParts(List<string> messageArray)
        {
            var specialMessageArray = new List<string>();

            foreach (var messagePart in messageArray)
            {
                foreach (var messageConstant in this.messageConstants)
                {
                    // A match causes this.messageConstant to be set, and SplitMessageIntoParts
                    // relies on it having been set whenever this returns more than one item.
                    if (messagePart.StartsWith(messageConstant))
                    {
                        specialMessageArray.Add(messageConstant);
                        specialMessageArray.Add(messagePart.Substring(messageConstant.Length).Trim());
                        this.messageConstant = messageConstant;
                        break;
                    }
                }
            }

            return specialMessageArray;
        }
    }
}
