/*
 * Backs a property page that edits web server settings and writes them into the project's single
 * web server root item. The settings are the enabled flag, port, basic authentication, user name
 * and password, each held in an Observable. The constructor loads values from an existing item
 * when exactly one exists, and only then attaches handlers that mark the page dirty. Because of
 * that order, loaded values do not count as edits. Validate checks the password when the server is
 * enabled and then applies any edits. Enabling replaces an existing item with a newly added
 * designer and copies the values into it, while disabling deletes the item.
 */
using System.Windows.Controls;
using Peldevio.ApplicationFramework.Tools.CommonPropertyPages;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.ComponentModel;
using Peldevio.ApplicationFramework.Tools.Security;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces.WebServer;

namespace Peldevio.ApplicationFramework.Tools.WebServer
{
    public partial class WebServerSettingsPropertyPage : ServerPropertyPage
    {
        private readonly IProjectManager m_ProjectManager;
        private readonly IProjectItemFinder m_ProjectItemFinder;
        /// <summary>
        /// Set by the change handlers attached at the end of the constructor; while it is false,
        /// ApplyIfChanged leaves the project untouched.
        /// </summary>
        private bool m_IsDirty = false;
        private Observable<int> m_Port;
        private Observable<bool> m_IsWebServerEnabled;
        private Observable<bool> m_UseBasicAuthentication;
        private Observable<string> m_UserName;
        private Observable<string> m_Password;
        private Observable<bool> m_IsAuthEnabled;

        public WebServerSettingsPropertyPage() : this(ServiceContainerCF.GetService<IProjectManager>(), ServiceContainerCF.GetService<IProjectItemFinder>())
        {
        }

        public WebServerSettingsPropertyPage(IProjectManager projectManager, IProjectItemFinder projectItemFinder)
        {
            m_ProjectManager = projectManager;
            m_ProjectItemFinder = projectItemFinder;
            // Defaults kept when no web server item exists: port 80, server disabled, basic
            // authentication on and empty credentials.
            Port = new Observable<int>(80);
            // OnEnabled is passed here and for UseBasicAuthentication, and it forwards to
            // UpdateIsAuthEnabled to recompute IsAuthEnabled.
            IsWebServerEnabled = new Observable<bool>(false, OnEnabled);
            UseBasicAuthentication = new Observable<bool>(true, OnEnabled);
            UserName = new Observable<string>(string.Empty);
            Password = new Observable<string>(string.Empty);

            IsAuthEnabled = new Observable<bool>(false);

            ((INotifyPropertyChanged)IsWebServerEnabled).PropertyChanged += OnAuthenticationSettingChanged;
            ((INotifyPropertyChanged)UseBasicAuthentication).PropertyChanged += OnAuthenticationSettingChanged;

            // UpdatePasswordStrength reads the generated m_PasswordTextBox and writes
            // m_PasswordStrengthTextBox, so InitializeComponent must run first.
            InitializeComponent();
            // Values are loaded from the existing component before the dirty handlers below are
            // attached, so opening the page and validating without edits changes nothing in the
            // project.
            InitControls();
            UpdatePasswordStrength();

            ((INotifyPropertyChanged)IsWebServerEnabled).PropertyChanged += (_, __) =>
            {
                // Any change notification on any of these values marks the page dirty; nothing
                // here compares the new value with the loaded one.
                m_IsDirty = true;
            };
            ((INotifyPropertyChanged)UseBasicAuthentication).PropertyChanged += (_, __) =>
            {
                m_IsDirty = true;
            };
            ((INotifyPropertyChanged)UserName).PropertyChanged += (_, __) =>
            {
                m_IsDirty = true;
            };
            ((INotifyPropertyChanged)Password).PropertyChanged += (_, __) =>
            {
                m_IsDirty = true;
            };
            ((INotifyPropertyChanged)Port).PropertyChanged += (_, __) =>
            {
                m_IsDirty = true;
            };
            ((INotifyPropertyChanged)IsAuthEnabled).PropertyChanged += (_, __) =>
            {
                m_IsDirty = true;
            };
        }

        public Observable<int> Port
        {
            get { return m_Port; }
            private set { m_Port = value; }
        }
        
        public Observable<bool> IsWebServerEnabled
        {
            get { return m_IsWebServerEnabled; }
            private set { m_IsWebServerEnabled = value; }
        }

        public Observable<bool> UseBasicAuthentication
        {
            get { return m_UseBasicAuthentication; }
            set { m_UseBasicAuthentication = value; }
        }

        public Observable<string> UserName
        {
            get { return m_UserName; }
            private set { m_UserName = value; }
        }

        public Observable<string> Password
        {
            get { return m_Password; }
            private set { m_Password = value; }
        }

        public Observable<bool> IsAuthEnabled
        {
            get { return m_IsAuthEnabled; }
            private set { m_IsAuthEnabled = value; }
        }

        /// <summary>
        /// Returns false only when the server is enabled and ValidatePassword rejects the password.
        /// Otherwise it applies pending changes and returns true, because ApplyIfChanged returns
        /// true on every path.
        /// </summary>
        public override bool Validate()
        {
            if (IsWebServerEnabled.Value)
            {
                // When authentication is off, an empty string is validated instead of the stored
                // password.
                var pass = IsAuthEnabled.Value ? Password.Value : string.Empty;
                if (!ValidatePassword(TextsIde.WebServerSettingsPropertyPage_PasswordLabel, pass, false))
                {
                    return false;
                }
            }

            return ApplyIfChanged();
        }

        private void OnEnabled(bool enabled_)
        {
            UpdateIsAuthEnabled();
        }
        /// <summary>
        /// The enabled flag chooses between add-or-update and delete; both paths return true.
        /// </summary>
        private bool ApplyIfChanged()
        {
            if (!m_IsDirty)
            {
                return true;
            }
            if (IsWebServerEnabled.Value)
            {
                AddOrUpdateWebServerIfNecessary();
            }
            else
            {
                DeleteIfNecessary();
            }
            return true;
        }

        /// <summary>
        /// Deletes the item only when FindWebServerItemIfExists finds exactly one; with none or
        /// several, nothing is deleted.
        /// </summary>
        private void DeleteIfNecessary()
        {
            var existing = FindWebServerItemIfExists();
            if (existing == null)
            {
                return;
            }
            m_ProjectManager.Project.DeleteChildItem(existing);
        }

        /// <summary>
        /// Updates by delete-and-recreate. Any existing item is removed, a new
        /// WebServerRootDesigner is added through the project manager, and the page values are
        /// copied onto the component found afterwards.
        /// </summary>
        private void AddOrUpdateWebServerIfNecessary()
        {
            if (WebServerExists())
            {
                DeleteIfNecessary();
            }

            m_ProjectManager.AddNewDesigner(typeof(WebServerRootDesigner), false, true);

            // After AddNewDesigner, exactly one item must implement IWebServerRootComponent, since
            // GetWebServerRootComponent reads ContainedObject from the item it finds.
            var newComponent = GetWebServerRootComponent();
            newComponent.Port = this.Port.Value;
            newComponent.UseBasicAuthentication = UseBasicAuthentication.Value;
            newComponent.UserName = UserName.Value;
            newComponent.Password = Password.Value;
        }

        /// <summary>
        /// Fills the page from the project only when exactly one web server item exists; otherwise
        /// the constructor defaults stay.
        /// </summary>
        private void InitControls()
        {
            if (!WebServerExists())
            {
                return;
            }
            var component = GetWebServerRootComponent();
            InitControlsFromComponent(component);
        }

        private bool WebServerExists()
        {
            return FindWebServerItemIfExists() != null;
        }

        /// <summary>
        /// Callers confirm first that the item exists; the result is null if the contained object
        /// is not an IWebServerRootComponent.
        /// </summary>
        private IWebServerRootComponent GetWebServerRootComponent()
        {
            return FindWebServerItemIfExists().ContainedObject as IWebServerRootComponent;
        }

        private IProjectItem FindWebServerItemIfExists()
        {
            // Zero matches and two matches both give a Count other than 1 and return null, so
            // several web server items are treated like none.
            var items = m_ProjectItemFinder.GetProjectItems(typeof(IWebServerRootComponent));
            if (items.Count != 1)
            {
                return null;
            }

            return items[0];
        }

        private void InitControlsFromComponent(IWebServerRootComponent component)
        {
            Port.Value = component.Port;
            UseBasicAuthentication.Value = component.UseBasicAuthentication;
            UserName.Value = component.UserName;
            Password.Value = component.Password;
            // An existing item is what marks the server as enabled, so loading one turns the flag
            // on; turning it off later makes ApplyIfChanged delete the item.
            IsWebServerEnabled.Value = true;
        }

        /// <summary>
        /// Recomputes the strength label on each text change, using the box's text rather than the
        /// Password observable.
        /// </summary>
        private void m_PasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdatePasswordStrength();
        }

        private void UpdatePasswordStrength()
        {
            // GetStrength rates the raw text, and DisplayName turns the rating into the label text
            // shown.
            m_PasswordStrengthTextBox.Text = (PasswordValidator.Instance.GetStrength(m_PasswordTextBox.Text).DisplayName());
        }
    }
}
