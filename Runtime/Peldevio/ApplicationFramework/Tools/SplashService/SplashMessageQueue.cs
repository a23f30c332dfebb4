/*
 * Keeps an ordered list of splash-screen text messages and decides which one to show. The latest
 * high-priority message wins over any newer normal ones. Otherwise the latest message is shown,
 * and an empty queue yields an empty string. Insertion order alone defines "latest".
 */
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.SplashService
{
    public class SplashMessageQueue
    {
        private readonly List<SplashMessage> messageList;

        public SplashMessageQueue()
        {
            this.messageList = new List<SplashMessage>();
        }

        public string CurrentMessage()
        {
            var message = string.Empty;

            if (this.HasHighPriority())
            {
                // Last with a predicate takes the final match, so for A(high), B(normal), C(high),
                // D(normal) the result is C, not D.
                message = this.messageList.Last(item => item.IsHighPriority).Text;
            }
            else if (this.messageList.Any())
            {
                message = this.messageList.Last().Text;
            }

            return message;
        }

        public bool HasHighPriority()
        {
            return this.messageList.Any(item => item.IsHighPriority);
        }

        public void AddMessage(string message, bool highPriorty)
        {
            this.messageList.Add(new SplashMessage
            {
                Text = message,
                IsHighPriority = highPriorty
            });
        }

        public void RemoveMessage(string message)
        {
            // Matches by substring, not equality: removing "Load" drops both "Loading" and "Load
            // done", and every occurrence goes.
            this.messageList.RemoveAll(item => item.Text.Contains(message));
        }

        public void Clear()
        {
            this.messageList.Clear();
        }

        internal class SplashMessage
        {
            private string text;

            private bool isHighPriority;

            public string Text
            {
                get
                {
                    return this.text;
                }

                set
                {
                    this.text = value;
                }
            }

            public bool IsHighPriority
            {
                get
                {
                    return this.isHighPriority;
                }

                set
                {
                    this.isHighPriority = value;
                }
            }
        }
    }
}
