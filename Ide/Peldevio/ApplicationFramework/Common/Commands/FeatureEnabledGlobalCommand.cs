using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Command that becomes enabled and disabled based on if the given feature is activated.
    /// </summary>
    public class FeatureEnabledGlobalCommand<TTypeOfFeature> : GlobalCommand where TTypeOfFeature : IFeature
    {
        /// <summary>
        /// Is feature activated
        /// </summary>
        private bool IsFeatureActivated => ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<TTypeOfFeature>();

        /// <inheritdoc />
        public FeatureEnabledGlobalCommand() : base(true)
        {
        }

        /// <inheritdoc />
        protected override bool CanExecute(object parameter)
        {
            // The feature check comes first so the base query is skipped entirely while the
            // feature is off.
            if (!this.IsFeatureActivated)
            {
                return false;
            }
            return base.CanExecute(parameter);
        }

        /// <inheritdoc />
        protected override void Execute(object parameter)
        {
            // Execution can be invoked without a prior CanExecute query, so the feature is checked
            // again before running.
            if (!this.IsFeatureActivated)
            {
                return;
            }
            base.Execute(parameter);
        }
    }

    /// <summary>
    /// Command that becomes visible and invisible and can be executed based on a feature.
    /// </summary>
    public class FeatureControlledGlobalCommand<TTypeOfFeature> : GlobalCommand where TTypeOfFeature : IFeature
    {
        /// <summary>
        /// Resolved lazily so the security service is not required when the command is constructed,
        /// only when its state is first read.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityServiceIde;

        /// <inheritdoc />
        public FeatureControlledGlobalCommand() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <inheritdoc />
        public FeatureControlledGlobalCommand(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde) : base(true)
        {
            // The injected service lets callers supply their own feature lookup instead of the
            // service container.
            _featureSecurityServiceIde = featureSecurityServiceIde;
        }

        /// <inheritdoc />
        protected override bool CanExecute(object parameter)
        {
            // Same rule as the enabled variant: an inactive feature disables the command
            // regardless of the base result.
            if (!this.IsFeatureActivated)
            {
                return false;
            }
            return base.CanExecute(parameter);
        }

        /// <inheritdoc />
        protected override void Execute(object parameter)
        {
            // Guards direct execution calls that did not go through CanExecute.
            if (!this.IsFeatureActivated)
            {
                return;
            }
            base.Execute(parameter);
        }

        /// <summary>
        /// Gets a value indicating whether the command can be visible to the user.
        /// </summary>
        public bool IsVisible =>
            _featureSecurityServiceIde.Value.IsActivated<TTypeOfFeature>();

        /// <summary>
        /// Is feature activated
        /// </summary>
        private bool IsFeatureActivated =>
            _featureSecurityServiceIde.Value.IsActivated<TTypeOfFeature>();
    }
}
