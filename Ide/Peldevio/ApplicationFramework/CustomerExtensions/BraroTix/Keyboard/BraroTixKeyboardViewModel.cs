/*
 * Drives a ribbon group with five data source selectors, each tied at construction to one property
 * name: parameter number, description, max, min and unit of measure. Whenever the base group
 * refreshes its content, each selector updates its displayed binding source description from its
 * primary target and then receives the group's current targets and primary target. The group is
 * visible only while the MeltaTraKeyBoard feature is activated. Disposing runs the base first,
 * then releases all five selectors, but only on an explicit dispose.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    using System;
    using System.Windows;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Peldevio.ApplicationFramework.Controls;
    using Peldevio.ApplicationFramework.Controls.DataItemBrowseControl;
    using Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels;
    using Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Extensions;
    using Peldevio.ApplicationFramework.Resources.Texts;

    public class BraroTixKeyboardViewModel : TargetContextualRibbonGroupViewModel
    {
        /// <summary>
        /// Obtained once at construction and read only by BraroTixKeyboardVisibility.
        /// </summary>
        private readonly IFeatureSecurityServiceIde featureSecurityService;
        private readonly CommittingDataSourceSelectorViewModel parameterNumberDataSourceSelectorViewModel;
        private readonly CommittingDataSourceSelectorViewModel parameterDescriptionDataSourceSelectorViewModel;
        private readonly CommittingDataSourceSelectorViewModel maxValueDataSourceSelectorViewModel;
        private readonly CommittingDataSourceSelectorViewModel minValueDataSourceSelectorViewModel;
        private readonly CommittingDataSourceSelectorViewModel unitOfMeasureDataSourceSelectorViewModel;

        public BraroTixKeyboardViewModel()
        {
            this.Title = CommandTextsIde.KeyboardGroupTitle;
            this.parameterNumberDataSourceSelectorViewModel = new CommittingDataSourceSelectorViewModel();
            this.parameterDescriptionDataSourceSelectorViewModel = new CommittingDataSourceSelectorViewModel();
            this.maxValueDataSourceSelectorViewModel = new CommittingDataSourceSelectorViewModel();
            this.minValueDataSourceSelectorViewModel = new CommittingDataSourceSelectorViewModel();
            this.unitOfMeasureDataSourceSelectorViewModel = new CommittingDataSourceSelectorViewModel();
            // Pack URI for the group's large image, an embedded resource in the ExtensionsIde
            // assembly.
            this.LargeImage = new Uri("pack://application:,,,/ExtensionsIde;component/CustomerExtensions/BraroTix/Keyboard/Images/BraroTixKeyboard.png");
            // Each selector gets the one property name it handles as its primary target property,
            // before any targets are assigned in UpdateContent.
            this.parameterNumberDataSourceSelectorViewModel.SetPrimaryTargetPropertyName(BraroTixProperties.ParameterNumber);
            this.unitOfMeasureDataSourceSelectorViewModel.SetPrimaryTargetPropertyName(BraroTixProperties.UnitOfMeasureKey);
            this.parameterDescriptionDataSourceSelectorViewModel.SetPrimaryTargetPropertyName(BraroTixProperties.ParameterDescription);
            this.maxValueDataSourceSelectorViewModel.SetPrimaryTargetPropertyName(BraroTixProperties.Max);
            this.minValueDataSourceSelectorViewModel.SetPrimaryTargetPropertyName(BraroTixProperties.Min);
            this.featureSecurityService = ServiceContainerCF.GetServiceSafe<IFeatureSecurityServiceIde>();
        }

        /// <summary>
        /// The group is shown only while the MeltaTraKeyBoard feature is activated, matching the
        /// feature the keyboard helper is registered under.
        /// </summary>
        public Visibility BraroTixKeyboardVisibility
        {
            get
            {
                // Evaluated on every read, so the result reflects whether the feature is activated
                // at the time of that read.
                return this.featureSecurityService.IsActivated<MeltaTraKeyBoardFeature>() ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// These read-only properties expose the five selectors so that each one can be bound
        /// separately.
        /// </summary>
        public CommittingDataSourceSelectorViewModel ParameterNumberDataSourceSelectorViewModel => this.parameterNumberDataSourceSelectorViewModel;

        public CommittingDataSourceSelectorViewModel ParameterDescriptionDataSourceSelectorViewModel => this.parameterDescriptionDataSourceSelectorViewModel;

        public CommittingDataSourceSelectorViewModel MaxValueDataSourceSelectorViewModel => this.maxValueDataSourceSelectorViewModel;

        public CommittingDataSourceSelectorViewModel MinValueDataSourceSelectorViewModel => this.minValueDataSourceSelectorViewModel;

        public CommittingDataSourceSelectorViewModel BraroTixUnitOfMeasureDataSourceSelectorViewModel => this.unitOfMeasureDataSourceSelectorViewModel;

        protected override void UpdateContent()
        {
            // The base refresh runs first; the selectors then work with Targets and PrimaryTarget
            // as they stand after it.
            base.UpdateContent();
            // In all five selectors, the description is updated before UpdateTargets hands over
            // the new targets, so the two passes must stay in this order.
            this.minValueDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            this.maxValueDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            this.unitOfMeasureDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            this.parameterDescriptionDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            this.parameterNumberDataSourceSelectorViewModel.UpdateSelectedBindingSourceDescriptionFromPrimaryTarget();
            this.parameterNumberDataSourceSelectorViewModel.UpdateTargets(this.Targets, this.PrimaryTarget);
            this.maxValueDataSourceSelectorViewModel.UpdateTargets(this.Targets, this.PrimaryTarget);
            this.minValueDataSourceSelectorViewModel.UpdateTargets(this.Targets, this.PrimaryTarget);
            this.unitOfMeasureDataSourceSelectorViewModel.UpdateTargets(this.Targets, this.PrimaryTarget);
            this.parameterDescriptionDataSourceSelectorViewModel.UpdateTargets(this.Targets, this.PrimaryTarget);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // When called with disposing false, only the base cleanup runs and the selectors are
            // left untouched.
            if (!disposing)
            {
                return;
            }

            // The five selectors are created in the constructor and are released here one by one.
            this.parameterNumberDataSourceSelectorViewModel.Dispose();
            this.parameterDescriptionDataSourceSelectorViewModel.Dispose();
            this.maxValueDataSourceSelectorViewModel.Dispose();
            this.minValueDataSourceSelectorViewModel.Dispose();
            this.unitOfMeasureDataSourceSelectorViewModel.Dispose();
        }
    }
}
