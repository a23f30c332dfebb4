/*
 * Takes key events from a message filter created by the platform factory and passes them to
 * subscribers in a fixed priority order. Run creates the filter, hooks its key-down and key-up
 * events and installs it for the whole application, while RegisterServices exposes this tool as
 * IMessageFilterService. A key-down goes first to TerminalKeyDown subscribers, then, on a key
 * panel, to the most recently added active-form handler, then to navigation or alarm subscribers,
 * and stops at the first stage that sets Handled. Active-form handlers form a stack keyed by Guid,
 * and each addition or removal sends a notice to whichever handler is on top.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Core.Api.DI.PlatformFactory;
using Core.Api.Service;

using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common.MessageFilter;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MessageFilter
{
    /// <summary>
    /// Provides application-wide message filtering for CF projects. Handles terminal key events,
    /// navigation keys, and form-level key event routing.
    /// </summary>
    public class MessageFilterTool : ToolBase, IMessageFilterService
    {
        #region PrivateMembers
        /// <summary>
        /// Assigned only in Run, so no filter key events reach this tool before Run has executed.
        /// </summary>
        private MessageFilterBase m_messageFilter;

        // Keep event handler callers
        private event EventHandler<TerminalKeyEventArgs> eh_TerminalKeyDown;
        private event EventHandler<TerminalKeyEventArgs> eh_TerminalKeyUp;
        private event EventHandler<TerminalKeyEventArgs> eh_NavigationKeyClicked;
        private event EventHandler<TerminalKeyEventArgs> eh_AlarmButtonKeyClicked;
        /// <summary>
        /// Used as a stack: only the last element receives key events and notices. Duplicate Guids
        /// are not rejected.
        /// </summary>
        private readonly List<TerminalKeyDownFormItem> m_activeFormEventHandlers = new List<TerminalKeyDownFormItem>();

        private ISystemSettings SystemSettings
        {
            // The cast throws InvalidCastException if the global instance does not implement
            // ISettings.
            get { return ((ISettings)GlobalsBase.Instance).SystemSettings; }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Default constructor
        /// </summary>
        public MessageFilterTool()
        {
        }

        /// <summary>
        /// Initializes member fields and properties
        /// </summary>
        protected override void Init()
        {
            base.Init();

            Name = "Message Filter Tool";
        }

        #endregion

        #region Run

        /// <summary>
        /// Sets up the message filter tool.
        /// </summary>
        protected override void Run()
        {
            // Both events are hooked before the filter is installed, so the first key it sees
            // already has handlers attached.
            m_messageFilter = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<MessageFilterBase>();
            m_messageFilter.TerminalKeyDown += m_messageFilter_TerminalKeyDown;
            m_messageFilter.TerminalKeyUp += m_messageFilter_TerminalKeyUp;
            PeldevioApplication.AddMessageFilter(m_messageFilter);
            base.Run();
        }

        /// <summary>
        /// Register services.
        /// </summary>
        protected override void RegisterServices()
        {
            base.RegisterServices();

            RegisterService<IMessageFilterService>(this);
        }

        #endregion

        #region Switch Handled Events

        public event EventHandler<TerminalKeyEventArgs> TerminalKeyDown
        {
            add { eh_TerminalKeyDown += value; }
            remove { eh_TerminalKeyDown -= value; }
        }

        public event EventHandler<TerminalKeyEventArgs> TerminalKeyUp
        {
            add { eh_TerminalKeyUp += value; }
            remove { eh_TerminalKeyUp -= value; }
        }

        public void AddTerminalKeyClickedToActiveFormEventHandler(EventHandler<TerminalKeyEventArgs> eventHandler, Guid id)
        {
            // The NewActiveForm notice goes to the current top, the form being covered, before the
            // new handler is pushed. The new handler never receives it, and with an empty stack
            // nobody does.
            RaiseKeyClickedToActiveFormEventHandler(new TerminalKeyEventArgs(Keys.None, IntPtr.Zero, TerminalKeyEventArgs.KeyCommand.NewActiveForm));
            m_activeFormEventHandlers.Add(new TerminalKeyDownFormItem(eventHandler, id));
        }

        public void RemoveTerminalKeyClickedToActiveFormEventHandler(Guid id)
        {
            // Scans from the bottom and removes only the first entry with this id. If the id is
            // absent nothing is removed, but the TerminateActiveForm notice is still sent to the
            // top.
            var count = 0;
            while (count < m_activeFormEventHandlers.Count)
            {
                if (id == m_activeFormEventHandlers[count].Id)
                {
                    m_activeFormEventHandlers.RemoveAt(count);
                    break;
                }
                count++;
            }

            // Sent after removal, so it reaches the handler now on top, the one beneath the
            // removed form.
            RaiseKeyClickedToActiveFormEventHandler(new TerminalKeyEventArgs(Keys.None, IntPtr.Zero, TerminalKeyEventArgs.KeyCommand.TerminateActiveForm));
        }

        public event EventHandler<TerminalKeyEventArgs> TerminalNavigationKeyClicked
        {
            add { eh_NavigationKeyClicked += value; }
            remove { eh_NavigationKeyClicked -= value; }
        }

        public event EventHandler<TerminalKeyEventArgs> AlarmButtonKeyClicked
        {
            add { eh_AlarmButtonKeyClicked += value; }
            remove { eh_AlarmButtonKeyClicked -= value; }
        }
        #endregion

        #region Switch Handled Raise Methods

        private void RaiseTerminalKeyDown(TerminalKeyEventArgs args)
        {
            if (eh_TerminalKeyDown != null)
            {
                // Every raise method passes null as sender, so subscribers must rely on the args
                // alone.
                eh_TerminalKeyDown(null, args);
            }
        }

        private void RaiseTerminalKeyUp(TerminalKeyEventArgs args)
        {
            if (eh_TerminalKeyUp != null)
            {
                eh_TerminalKeyUp(null, args);
            }
        }

        private void RaiseKeyClickedToActiveFormEventHandler(TerminalKeyEventArgs args)
        {
            if (m_activeFormEventHandlers.Count > 0)
            {
                // The last index is the top of the stack. Earlier handlers stay silent until the
                // ones above them are removed.
                var count = m_activeFormEventHandlers.Count - 1;
                m_activeFormEventHandlers[count].EventHandler(null, args);
            }
        }

        private void RaiseNavigationKeyClicked(TerminalKeyEventArgs args)
        {
            if (eh_NavigationKeyClicked != null)
            {
                eh_NavigationKeyClicked(null, args);
            }
        }

        private void RaiseAlarmButtonKeyClicked(TerminalKeyEventArgs args)
        {
            if (eh_AlarmButtonKeyClicked != null)
            {
                eh_AlarmButtonKeyClicked(null, args);
            }
        }
        #endregion

        #region Switch Handled Event Handlers
        private void m_messageFilter_TerminalKeyDown(object sender, TerminalKeyEventArgs e)
        {
            // Filter out invalid key
            if (e.KeyCode == Keys.None)
            {
                // Keys.None is marked handled and never reaches any subscriber.
                e.Handled = true;
                return;
            }

            #region Fire Terminal Key Down Events

            // Every stage below checks Handled afterward, so any subscriber can consume the key
            // and stop the lower-priority stages.
            RaiseTerminalKeyDown(e);
            if (e.Handled)
            {
                return;
            }

            #endregion

            #region Fire Key Down to Active Form Events

            // Without the key panel setting, only TerminalKeyDown subscribers ever see a key.
            if (!SystemSettings.IsKeyPanel)
            {
                return;
            }

            RaiseKeyClickedToActiveFormEventHandler(e);
            if (e.Handled)
            {
                return;
            }

            // Only plain keys with Command None count as navigation. For example, PageDown with
            // Command None reaches navigation subscribers, but the same key carrying a command
            // does not.
            if (e.Command == TerminalKeyEventArgs.KeyCommand.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.PageUp:
                    case Keys.PageDown:
                    case Keys.Home:
                        RaiseNavigationKeyClicked(e);
                        break;
                }
            }

            if (e.Handled)
            {
                return;
            }

            // Key code 134 is compared as a raw integer, and only if no earlier stage handled the
            // key.
            if (e.Command == TerminalKeyEventArgs.KeyCommand.None && (int)e.KeyCode == 134)
            {
                RaiseAlarmButtonKeyClicked(e);
            }
            #endregion
        }

        private void m_messageFilter_TerminalKeyUp(object sender, TerminalKeyEventArgs e)
        {
            #region Fire Terminal Key Up Events

            // Key-up has no filtering, no Handled check and no active-form or navigation stage.
            RaiseTerminalKeyUp(e);

            #endregion
        }
        #endregion

        #region IMessageFilterService Members

        /// <summary>
        /// Keys passed in here reach only TerminalKeyDown subscribers, never the active-form,
        /// navigation or alarm stages. The return value tells whether any subscriber set Handled.
        /// </summary>
        bool IMessageFilterService.HandleKeyDown(Keys key)
        {
            var args = new TerminalKeyEventArgs(key, IntPtr.Zero, TerminalKeyEventArgs.KeyCommand.None);
            RaiseTerminalKeyDown(args);
            return args.Handled;
        }

        bool IMessageFilterService.HandleKeyUp(Keys key)
        {
            var args = new TerminalKeyEventArgs(key, IntPtr.Zero, TerminalKeyEventArgs.KeyCommand.None);
            RaiseTerminalKeyUp(args);
            return args.Handled;
        }
        #endregion
    }
}
