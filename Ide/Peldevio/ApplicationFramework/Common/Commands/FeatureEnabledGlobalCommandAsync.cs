/*
 * Gates an async global command on a feature. The feature security service is asked on every
 * check, and only when the feature is activated does the base class consult the global command
 * service.
 */
using System.Threading.Tasks;
using Core.Api.Feature;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    public class FeatureEnabledGlobalCommandAsync<TTypeOfFeature> :
        GlobalCommandAsync where TTypeOfFeature : IFeature
    {
        /// <summary>
        /// Feature is activated
        /// </summary>
        private bool IsFeatureActivated =>
            ServiceContainerCF.GetService<IFeatureSecurityServiceIde>().IsActivated<TTypeOfFeature>();

        /// <inheritdoc />
        public FeatureEnabledGlobalCommandAsync() : base(true){}

        /// <inheritdoc />
        protected override bool CanExecute(object parameter)
        {
            // The && short-circuits, so base.CanExecute runs only once the feature check passes.
            return this.IsFeatureActivated && base.CanExecute(parameter);
        }

        /// <inheritdoc />
        public override async Task ExecuteAsync(object parameter)
        {
            if (!this.IsFeatureActivated)
            {
                return;
            }

            await base.ExecuteAsync(parameter);
        }
    }
}
