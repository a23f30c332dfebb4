/*
 * Backs the feature configuration view. It shows the activated, registry-controlled features and
 * accepts a typed GUID that OkCommand turns into a new feature key. The facade is injected or
 * built from the feature security service. Its FeaturesChanged event makes this view model rebuild
 * the list and set IsFeatureConfigurationChanged, so the view can tell that the configuration
 * changed.
 */
namespace Peldevio.ApplicationFramework.Tools.About
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Build.BuildManager.Implementations;
    using Common.Commands;
    using Common.Data;
    using global::Core.Utilities.Assertion;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;

    public class FeatureConfigurationViewModel : NotifyPropertyChanged
    {
        private string inputGuid;
        private readonly ObservableCollection<FeatureViewModel> features;
        private readonly IFeatureConfigurationFacade featureConfigurationFacade;
        private readonly ILazy<IProjectManager> projectManager;
        private readonly System.Windows.Input.ICommand okCommand;
        /// <summary>
        /// Becomes true on the first facade change notification; nothing in this class sets it back
        /// to false.
        /// </summary>
        private bool featureConfigurationChanged;

        public FeatureConfigurationViewModel()
            : this(ServiceContainerCF.GetService<Core.Api.Feature.IFeatureSecurityServiceIde>())
        {
        }

        public FeatureConfigurationViewModel(
            Core.Api.Feature.IFeatureSecurityServiceIde featureSecurityServiceIde)
            : this(
                new FeatureConfigurationFacade(featureSecurityServiceIde),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public FeatureConfigurationViewModel(
            IFeatureConfigurationFacade featureConfigurationFacade,
            ILazy<IProjectManager> projectManager)
        {
            Assert.IsNotNull(featureConfigurationFacade, nameof(featureConfigurationFacade));
            Assert.IsNotNull(projectManager, nameof(projectManager));
            this.featureConfigurationFacade = featureConfigurationFacade;
            this.features = new ObservableCollection<FeatureViewModel>();
            // The list is filled before subscribing to the facade, so the initial load does not
            // mark the configuration as changed.
            this.FeaturesChanged();
            this.featureConfigurationFacade.FeaturesChanged += this.OnFeaturesChanged;
            this.projectManager = projectManager;
            this.okCommand = new AutoDelegateCommand(this.OnReceiveInputGuid, this.CanReceiveInputGuid);
        }

        public string InputGuid
        {
            get => inputGuid;
            set
            {
                SetAndFirePropertyChanged(() => this.InputGuid, ref inputGuid, value);
                this.FirePropertiesChanged();
            }
        }

        public bool IsFeatureConfigurationChanged
        {
            get => featureConfigurationChanged;
            set => SetAndFirePropertyChanged(() =>
                this.IsFeatureConfigurationChanged, ref featureConfigurationChanged, value);
        }

        /// <summary>
        /// Relies on CanReceiveInputGuid having accepted the text. Guid.Parse throws
        /// FormatException on text that is not a GUID.
        /// </summary>
        private void OnReceiveInputGuid()
        {
            var featureGuid = Guid.Parse(this.InputGuid);
            // An ID that is already activated is skipped, so no key is added and no change event
            // fires. The input is still cleared.
            if (!this.featureConfigurationFacade.FeatureActivated(featureGuid))
            {
                this.featureConfigurationFacade.AddFeatureKey(featureGuid);
            }

            // Clearing the input makes CanReceiveInputGuid false again until a new GUID is typed.
            this.InputGuid = string.Empty;
        }

        /// <summary>
        /// For example, "abc" fails TryParse and disables OK. A well-formed GUID that the service
        /// does not know also disables it, because FeatureRegistered returns false.
        /// </summary>
        private bool CanReceiveInputGuid()
        {
            return Guid.TryParse(this.InputGuid, out var parsedGuid)
                   && this.featureConfigurationFacade.FeatureRegistered(parsedGuid);
        }

        public System.Windows.Input.ICommand OkCommand => this.okCommand;

        public ObservableCollection<FeatureViewModel> Features => this.features;

        private void OnFeaturesChanged(object sender, GuidEventArgs args)
        {
            this.IsFeatureConfigurationChanged = true;
            this.FeaturesChanged();
        }

        /// <summary>
        /// Rebuilds the whole collection instead of applying the single changed ID, so it always
        /// matches the facade's current filtered list. Each item gets the facade so it can act on
        /// its own feature.
        /// </summary>
        private void FeaturesChanged()
        {
            this.features.Clear();
            var features = this.featureConfigurationFacade.GetActivatedFeaturesControlledByRegistry()
                .Select(feature => new FeatureViewModel(this.featureConfigurationFacade, feature));
            this.features.AddRange(features);
        }
    }
}
