/*
 * Holds the snap and grid settings shared by screen editors and raises one change event whenever
 * they change. Each ISnapServiceGlobal member is implemented explicitly and forwards to a
 * protected virtual, so subclasses can replace the behaviour. Every setter fires the event only
 * when the value actually differs. When a project opens, the settings are replaced with the user's
 * saved settings and the event is raised. When a project closes, the current settings are written
 * back.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Snap
{
    /// <summary>
    /// Manages the global snap grid settings.
    /// </summary>
    public class SnapManagerGlobal : ISnapServiceGlobal
    {
        private IProjectManager m_ProjectManager;
        /// <summary>
        /// Starts as a new default instance and is replaced when a project's saved settings are
        /// loaded.
        /// </summary>
        private SnapGridSettings m_SnapGridSettings;

        public SnapManagerGlobal()
        {
            m_SnapGridSettings = new SnapGridSettings();
            // Events are subscribed only if a project manager can be resolved at construction
            // time; if it cannot, saved settings are never loaded or saved for this instance.
            if (ProjectManager != null)
            {
                ProjectManager.ProjectOpened += OnProjectLoaded;
                ProjectManager.ProjectClosed += OnProjectUnloaded;
            }
        }

        #region Implementation of ISnapServiceGlobal

        private SnapGridSettings GlobalSnapSettings
        {
            get
            {
                return m_SnapGridSettings;
            }
            set
            {
                m_SnapGridSettings = value;
            }
        }

        protected virtual SnapStyle SnapStyle
        {
            get
            {
                return GlobalSnapSettings.SnapStyle;
            }
            set
            {
                if (GlobalSnapSettings.SnapStyle != value)
                {
                    GlobalSnapSettings.SnapStyle = value;
                    // The event is raised after the assignment, so handlers read the new value.
                    FireGridStyleChanged();
                }
            }
        }

        protected virtual GridStyle GridStyle
        {
            get
            {
                return GlobalSnapSettings.GridStyle;
            }
            set
            {
                if (GlobalSnapSettings.GridStyle != value)
                {
                    GlobalSnapSettings.GridStyle = value;
                    FireGridStyleChanged();
                }
            }
        }

        protected virtual Point GridSize
        {
            get
            {
                return GlobalSnapSettings.GridSize;
            }
            set
            {
                // Point uses value equality, so setting the same width and height raises no event.
                if (GlobalSnapSettings.GridSize != value)
                {
                    GlobalSnapSettings.GridSize = value;
                    FireGridStyleChanged();
                }
            } 
        }

        #endregion

        #region Implementation of ISnapServiceGlobal

        private event EventHandler m_GridStyleChanged;

        protected void FireGridStyleChanged()
        {
            // Returns early so that firing with no subscribers does nothing.
            if (m_GridStyleChanged == null)
            {
                return; 
            }
            m_GridStyleChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Implementation of ISnapServiceGlobal

        /// <summary>
        /// Explicit members route through the virtual properties, which keeps the change check and
        /// event in one place.
        /// </summary>
        Peldevio.ApplicationFramework.Interfaces.SnapStyle ISnapServiceGlobal.SnapStyle
        {
            get
            {
                return SnapStyle;
            }
            set
            {
                SnapStyle = value;
            }
        }

        GridStyle ISnapServiceGlobal.GridStyle
        {
            get
            {
                return GridStyle;
            }
            set
            {
                GridStyle = value;
            }
        }

        Point ISnapServiceGlobal.GridSize
        {
            get
            {
                return GridSize;
            }
            set
            {
                GridSize = value;
            }
        }

        event EventHandler ISnapServiceGlobal.GridStyleChanged
        {
            add
            {
                // Handlers are stored in the private event that FireGridStyleChanged invokes.
                m_GridStyleChanged += value;
            }
            remove
            {
                m_GridStyleChanged -= value;
            }
        }

        #endregion

        private IProjectManager ProjectManager
        {
            get
            {
                // The lookup is cached only after it succeeds; while it returns null, each access
                // tries again.
                if (m_ProjectManager == null)
                {
                    m_ProjectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
                }
                return m_ProjectManager;
            }
        }

        private void OnProjectLoaded(object sender, EventArgs e)
        {
            var fileService = FileSettingsService;
            if (fileService != null)
            {
                // The loaded object replaces the settings as a whole, so the event fires even if
                // the values are unchanged.
                GlobalSnapSettings = fileService.LoadUserSettings<SnapGridSettings>();
                FireGridStyleChanged();
            }
        }

        private void OnProjectUnloaded(object sender, EventArgs e)
        {
            var fileService = FileSettingsService;
            if (fileService != null)
            {
                // Saves the current settings object, the same one that GlobalSnapSettings exposes.
                fileService.SaveUserSettings(m_SnapGridSettings);
            }
        }

        protected virtual IFileSettingsService FileSettingsService
        {
            // Looked up on every access rather than cached, so each project event uses whichever
            // file service is registered at that moment.
            get { return ServiceContainerCF.GetServiceSafe<IFileSettingsService>(); }
        }
    }
}
