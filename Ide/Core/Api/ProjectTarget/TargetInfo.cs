/*
 * Mutable holder for the current target's path settings and terminal description, exposed only
 * through ITargetInfo. Each path property reads and writes its own backing field. The terminal
 * description instead goes through a private property whose setter stores the value and then
 * raises TerminalChanged, so subscribers added through the public event accessors learn of every
 * change. DebuggerStepThrough on most accessors keeps the debugger from stepping into them.
 */
using System;
using System.Diagnostics;

namespace Core.Api.ProjectTarget
{
    public sealed class TargetInfo : ITargetInfo
    {
        /// <summary>
        /// Starts these paths as empty strings, so readers get "" rather than null before anything
        /// is assigned.
        /// </summary>
        public TargetInfo()
        {
            //Intialize strings to empty strings
            m_ProjectPath = string.Empty;
            m_TempPath = string.Empty;
            m_OutputPath = string.Empty;
            m_BuildFilesPath = string.Empty;
            m_ProjectFilesPath = string.Empty;
            m_GeneratedPath = string.Empty;
        }

        #region ITargetInfo properties

        /// <summary>
        /// Explicit interface members mean callers must hold an ITargetInfo reference. The setters
        /// do no validation and raise no event.
        /// </summary>
        string ITargetInfo.ProjectPath
        {
    		[DebuggerStepThrough]
            get
            {
                return m_ProjectPath;
            }

    		[DebuggerStepThrough]
            set
            {
                m_ProjectPath = value;
            }
        }

        string ITargetInfo.TempPath
        {
    		[DebuggerStepThrough]
            get
            {
                return m_TempPath;
            }

    		[DebuggerStepThrough]
            set
            {
                m_TempPath = value;
            }
        }

        string ITargetInfo.BuildFilesPath
        {
    		[DebuggerStepThrough]
            get
            {
                return m_BuildFilesPath;
            }

    		[DebuggerStepThrough]
            set
            {
                m_BuildFilesPath = value;
            }
        }

        string ITargetInfo.OutputPath
        {
    		[DebuggerStepThrough]
            get
            {
                return m_OutputPath;
            }

    		[DebuggerStepThrough]
            set
            {
                m_OutputPath = value;
            }
        }

        /// <summary>
        /// Custom accessors forward subscriptions to the private m_TerminalChanged event, which the
        /// TerminalDescription setter invokes.
        /// </summary>
        public event EventHandler<TerminalEventArgs> TerminalChanged
        {
            add 
            {
                m_TerminalChanged += value;
            }
            
            remove 
            {
                m_TerminalChanged -= value;            
            }
        }

        /// <summary>
        /// Routes through the private TerminalDescription property rather than the field, so
        /// assigning via the interface fires TerminalChanged.
        /// </summary>
        ITerminalDescription ITargetInfo.TerminalDescription
        {
    		[DebuggerStepThrough]
            get
            {
                return TerminalDescription;
            }

    		[DebuggerStepThrough]
            set
            {
                TerminalDescription = value;
            }
        }

        string ITargetInfo.SymbolsPath
        {
    		[DebuggerStepThrough]
            get
            {
                return m_SymbolsPath;
            }

    		[DebuggerStepThrough]
            set
            {
                m_SymbolsPath = value;
            }
        }

        string ITargetInfo.ProjectFilesPath
        {
    		[DebuggerStepThrough]
            get
            {
                return m_ProjectFilesPath;
            }

    		[DebuggerStepThrough]
            set
            {
                m_ProjectFilesPath = value;
            }
        }

        string ITargetInfo.GeneratedPath
        {
            get { return m_GeneratedPath; }
            set { m_GeneratedPath = value; }
        }

        #endregion ITargetInfo properties

        /// <summary>
        /// Backing delegate for TerminalChanged; it is null while there are no subscribers.
        /// </summary>
        private event EventHandler<TerminalEventArgs> m_TerminalChanged;
        private ITerminalDescription TerminalDescription
        {
            get
            {
                return m_TerminalDescription;
            }
            // Stores the value first and then notifies, so a handler that reads
            // TerminalDescription sees the new value. The event fires on every assignment,
            // including null or the same value, and handlers run synchronously on the setting
            // thread.
            set
            {
                m_TerminalDescription = value;

                // Skipping the call when no one has subscribed avoids invoking a null delegate.
                if (m_TerminalChanged != null)
                {
                    m_TerminalChanged(this, new TerminalEventArgs(value));
                }
            }
        }

        private ITerminalDescription m_TerminalDescription;
        private string m_ProjectPath;
        private string m_TempPath;
        private string m_BuildFilesPath;
        private string m_OutputPath;
        private string m_SymbolsPath;
        private string m_ProjectFilesPath;
        private string m_GeneratedPath;
    }
}
