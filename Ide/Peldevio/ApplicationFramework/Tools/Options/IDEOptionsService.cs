/*
 * Keeps the option objects that tools register, loading each from stored user settings when it is
 * added and saving all of them back when the WPF application exits. Options are looked up by type,
 * and the first entry assignable to that type wins; a lookup can also create and register a
 * missing option. Showing the options builds an OptionsControl that holds only the options whose
 * feature condition passes, and opens it in a modal form from the window service. The settings and
 * window services are resolved from the service container on first use, and their setters can
 * replace them.
 */
namespace Peldevio.ApplicationFramework.Tools.Options
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;

    using Core.Api.Feature;
    using Core.Api.Utilities;

    using Interfaces;
    using Interfaces.WindowManagement;

    /// <summary>
    /// The IDE options service.
    /// </summary>
    public class IDEOptionsService : IIDEOptionsService
    {
        #region Constants and Fields

        /// <summary>
        /// Options in registration order; AddIOption appends without checking for an existing entry
        /// of the same type, so lookups return the earliest one.
        /// </summary>
        private readonly List<object> options;

        /// <summary>
        /// Resolved only when an option carries a feature attribute, inside
        /// IsFeatureConditionFulfilled.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;

        private IFileSettingsService fileSettingsService;

        private IWindowServiceIde windowService;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IDEOptionsService"/> class.
        /// </summary>
        public IDEOptionsService(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
        {
            this.featureSecurityServiceIde = featureSecurityServiceIde;
            this.options = new List<object>();

            // Application.Current is null when no WPF Application object exists; then no exit hook
            // is attached and settings are not saved automatically.
            if (System.Windows.Application.Current != null)
            {
                System.Windows.Application.Current.Exit += this.OnApplicationExit;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the available options.
        /// </summary>
        public List<object> Options
        {
            get
            {
                return this.options;
            }
        }

        /// <summary>
        /// Gets the <see cref="IFileSettingsService"/> to save and load user settings..
        /// </summary>
        public IFileSettingsService FileSettingsService
        {
            get
            {
                // The resolved service is cached, but if the lookup yields null it is tried again
                // on the next access, and every caller treats null as "no settings service".
                if (this.fileSettingsService == null)
                {
                    this.fileSettingsService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IFileSettingsService>();
                }

                return this.fileSettingsService;
            }

            set
            {
                this.fileSettingsService = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="IWindowServiceIde"/> to open the options dialog.
        /// </summary>
        public IWindowServiceIde WindowService
        {
            get
            {
                if (this.windowService == null)
                {
                    this.windowService = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IWindowServiceIde>();
                }

                return this.windowService;
            }

            set
            {
                this.windowService = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// On application exit, saves all registered user settings.
        /// </summary>
        public void OnApplicationExit(object sender, EventArgs e)
        {
            this.SaveSettings();
        }

        private void SaveSettings()
        {
            // Without a settings service nothing is saved and no error is raised.
            if (this.FileSettingsService == null)
            {
                return;
            }

            foreach (var option in this.options)
            {
                // Each option is passed as its runtime object, so the settings service sees the
                // concrete option type.
                this.FileSettingsService.SaveUserSettings(option);
            }
        }

        private void ShowOptionsForm()
        {
            if (this.WindowService == null)
            {
                return;
            }

            // The argument is evaluated first, so the options control, with its filtered options,
            // is built before the form is requested.
            var form = this.WindowService.CreateModalForm(this.CreateOptionsControl(), Peldevio.ApplicationFramework.Resources.Texts.CommandTextsIde.Options);

            if (form == null)
            {
                return;
            }

            // In a non-interactive session the form is created but never shown.
            if (SystemInformation.UserInteractive)
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Adds an option to an Ide Tool
        /// </summary>
        /// <returns>The added option with user settings.</returns>
        private T AddIOption<T>() where T : class, new()
        {
            // Settings are loaded before the option is added, so the list holds the stored values,
            // or a default-constructed T when no settings service exists.
            var result = this.LoadOption<T>();
            this.options.Add(result);

            return result;
        }

        /// <summary>
        /// Loads an option with its user settings.
        /// </summary>
        /// <returns>The loaded option with user settings.</returns>
        private T LoadOption<T>() where T : class, new()
        {
            if (this.FileSettingsService != null)
            {
                return this.FileSettingsService.LoadUserSettings<T>();
            }

            return new T();
        }

        private T GetIOptions<T>() where T : class, new()
        {
            return this.GetIOptions<T>(false);
        }

        /// <summary>
        /// Linear scan using "is", so a subclass or an implementing type also matches; for example,
        /// if the list holds a derived options object and T is its base class, that object is
        /// returned.
        /// </summary>
        private T GetIOptions<T>(bool addOptionIfNotExist) where T : class, new()
        {
            foreach (var option in this.options)
            {
                if (option is T)
                {
                    return option as T;
                }
            }

            if (addOptionIfNotExist)
            {
                return this.AddIOption<T>();
            }

            // Reached only when nothing matches and creation was not requested.
            return null;
        }

        private Control CreateOptionsControl()
        {
            var control = new OptionsControl();
            // The handle value itself is unused; only the side effect of reading it matters, so
            // this read has to come before the options are added.
            var handle = control.Handle; // enforce full form initialization. otherwise not every option services will be set correctly
            foreach (var option in this.Options2)
            {
                control.AddOption(option);
            }

            return control;
        }

        #endregion

        /// <summary>
        /// Filtered on every enumeration, while the public Options property still returns every
        /// registered option, including hidden ones.
        /// </summary>
        private IEnumerable<object> Options2
        {
            get
            {
                return options.Where(IsFeatureConditionFulfilled);
            }
        }

        /// <summary>
        /// Uses only the first FeatureEnabledIdeOptionsAttribute found through TypeDescriptor. With
        /// the flag set, the option shows only while the feature is active; with it cleared, the
        /// option shows only while the feature is inactive.
        /// </summary>
        private bool IsFeatureConditionFulfilled(object option)
        {
            var attribute = TypeDescriptor
                .GetAttributes(option)
                .OfType<Attributes.FeatureEnabledIdeOptionsAttribute>()
                .FirstOrDefault();

            if (attribute == null)
            {
                // An option without the attribute is always shown.
                return true;
            }

            var isFeatureActivated = featureSecurityServiceIde.Value.IsActivated(attribute.TypeOfFeature);
            if (attribute.IsEnabledWhenFeatureActivated)
            {
                return isFeatureActivated;
            }
            else
            {
                return isFeatureActivated == false;
            }
        }

        #region IIDEOptionsService Members

        void IIDEOptionsService.Show()
        {
            this.ShowOptionsForm();
        }

        T IIDEOptionsService.AddOption<T>()
        {
            return this.AddIOption<T>();
        }

        /// <summary>
        /// This overload never creates an option and returns null when none of type T is
        /// registered.
        /// </summary>
        T IIDEOptionsService.GetOption<T>()
        {
            return this.GetIOptions<T>();
        }

        T IIDEOptionsService.GetOption<T>(bool addOptionIfNotExist)
        {
            return this.GetIOptions<T>(addOptionIfNotExist);
        }

        #endregion
    }
}
