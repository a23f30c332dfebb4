namespace Peldevio.ApplicationFramework.Tools.Security.ViewModels
{
    using System.ComponentModel;
    using Peldevio.ApplicationFramework.Common.Commands;
    using Peldevio.ApplicationFramework.Common.Data;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// The view model for the <see cref="Views.DomainGroupsMappingView" />.
    /// </summary>
    internal class DomainGroupsMappingViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// The list is held by reference, not copied, so views bound to SecurityGroups see adds and
        /// removals made by the caller through BindingList change notifications.
        /// </summary>
        private readonly BindingList<ISecurityGroup> m_SecurityGroup;

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainGroupsMappingViewModel" /> class.
        /// </summary>
        /// <param name="securityGroups">The list of <see cref="ISecurityGroup">security groups</see>.</param>
        public DomainGroupsMappingViewModel(BindingList<ISecurityGroup> securityGroups)
        {
            // No null check is made; a null list leaves SecurityGroups null for the bound view.
            m_SecurityGroup = securityGroups;
        }

        /// <summary>
        /// Gets the list of <see cref="ISecurityGroup">security groups</see>.
        /// </summary>
        /// <value>
        /// The list of <see cref="ISecurityGroup">security groups</see>.
        /// </value>
        public BindingList<ISecurityGroup> SecurityGroups => m_SecurityGroup;
    }
}
