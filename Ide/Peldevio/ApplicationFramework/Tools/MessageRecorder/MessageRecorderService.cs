/*
 * Collects messages during a recording session and shows them together in one view made by the
 * injected factory. Calls must come in order: Begin opens a session, AddMessage appends only while
 * it is open, and EndAndShow or Cancel close it. Both closing calls go through ResetState, which
 * empties the list and clears the active flag. The explicit interface members forward to protected
 * virtual methods, which subclasses can override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.MessageRecorder
{
    public class MessageRecorderService : IMessageRecorderService
    {
        #region Fields

        private readonly IMessageRecorderViewFactory messageRecorderViewFactory;
        private readonly List<ImageMessage> messages;
        private string caption;
        private bool isActive;
        #endregion

        #region CTors

        public MessageRecorderService(IMessageRecorderViewFactory messageRecorderViewFactory)
        {
            this.messageRecorderViewFactory = messageRecorderViewFactory;
            messages = new List<ImageMessage>();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Shared by Begin, Cancel and EndAndShow; it leaves caption unchanged, since Begin sets a
        /// new one anyway.
        /// </summary>
        private void ResetState()
        {
            messages.Clear();
            isActive = false;
        }

        protected virtual void Begin(string caption)
        {
            // A second Begin before EndAndShow or Cancel throws rather than silently discarding
            // the messages recorded so far.
            if(isActive)
            {
                throw new InvalidOperationException(TextsIde.BeginAlreadyCalled);
            }

            ResetState();

            this.caption = caption;
            isActive = true;
        }

        protected virtual void Cancel()
        {
            ResetState();
        }

        protected virtual void EndAndShow()
        {
            // EndAndShow without an open session does nothing, and no view is created.
            if(isActive == false)
            {
                return;
            }

            // A session with no messages closes without showing any window.
            if(messages.Count > 0)
            {
                IMessageRecorderView messageRecorderView = messageRecorderViewFactory.CreateMessageRecorderView();
                // AsReadOnly wraps this same list rather than copying it, so the ResetState below
                // empties the view's collection too. Here this holds because ShowMessages in
                // MessageRecorderView returns only after its modal window closes.
                messageRecorderView.ImageMessages = messages.AsReadOnly();
                messageRecorderView.ShowMessages(caption);
            }

            ResetState();
        }

        protected virtual void AddMessage(string message, MessageBoxImage messageBoxImage)
        {
            // Messages added outside a session are dropped without error.
            if(isActive == false)
            {
                return;
            }

            var imageMessage = new ImageMessage(message, messageBoxImage);
            messages.Add(imageMessage);
        }

        protected virtual int MessageCount
        {
            get
            {
                return messages.Count;
            }
        }
        #endregion

        #region IMessageRecorderService Members

        [DebuggerStepThrough]
        void IMessageRecorderService.Begin(string caption)
        {
            Begin(caption);
        }

        [DebuggerStepThrough]
        void IMessageRecorderService.Cancel()
        {
            Cancel();
        }

        [DebuggerStepThrough]
        void IMessageRecorderService.EndAndShow()
        {
            EndAndShow();
        }

        [DebuggerStepThrough]
        void IMessageRecorderService.AddMessage(string message, MessageBoxImage messageBoxImage)
        {
            AddMessage(message, messageBoxImage);
        }

        int IMessageRecorderService.MessageCount
        {
            [DebuggerStepThrough]
            get
            {
                return MessageCount;
            }
        }
        #endregion
    }
}
