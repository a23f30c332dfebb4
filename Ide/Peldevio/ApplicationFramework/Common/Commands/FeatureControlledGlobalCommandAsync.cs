namespace Peldevio.ApplicationFramework.Common.Commands
{
    using System.Threading.Tasks;

    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Utilities;

    /// <summary>
    /// A class that implements an asynchronous <see cref="GlobalCommandAsync"/>
    /// class with the enabled property depending on the activation of the feature.
    /// </summary>
    /// <typeparam name="TTypeOfFeature">
    /// The type of the feature that depends on.
    /// </typeparam>
    public class FeatureControlledGlobalCommandAsync<TTypeOfFeature> : GlobalCommandAsync
        where TTypeOfFeature : IFeature
    {
        /// <summary>
        /// Feature security service for verify if feature is activated.
        /// </summary>
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureControlledGlobalCommandAsync{TTypeOfFeature}"/>.
        /// </summary>
        public FeatureControlledGlobalCommandAsync()
            : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureControlledGlobalCommandAsync{TTypeOfFeature}"/> class.
        /// </summary>
        /// <param name="featureSecurityServiceIde">
        /// The feature security service.
        /// </param>
        public FeatureControlledGlobalCommandAsync(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde)
            : base(true)
        {
            this.featureSecurityServiceIde = featureSecurityServiceIde;
        }

        /// <summary>
        /// Check if command can execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// The value of the verify.
        /// </returns>
        protected override bool CanExecute(object parameter)
        {
            // A non-activated feature always disables the command; only when activated does the
            // base decide.
            return this.IsVisible ? base.CanExecute(parameter) : false;
        }

        /// <summary>
        /// Gets a value indicating whether the feature is activated.
        /// </summary>
        public bool IsVisible => this.featureSecurityServiceIde.Value.IsActivated<TTypeOfFeature>();

        /// <summary>
        /// The asynchronous execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// The <see cref="Task"/>.
        /// </returns>
        public override async Task ExecuteAsync(object parameter)
        {
            // Checked again here because ExecuteAsync can be called without going through
            // CanExecute; the task then completes without doing anything.
            if (this.IsVisible is false)
            {
                return;
            }

            await base.ExecuteAsync(parameter);
        }
    }
}
