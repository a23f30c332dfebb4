namespace Core.Component.Engine.Design
{
    using System;

    /// <summary>
    /// Interface definition <see cref="IExtenderProviderTypeService"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This interface contains members for registering extender provider types from various sources.
    /// </para>
    /// <para>
    /// [Initial Coding]
    /// </para>
    /// </remarks>
    public interface IExtenderProviderTypeService
    {
        /// <summary>
        /// Adds the specified extenderProviderType.
        /// </summary>
        /// <param name="extenderProviderType">The extenderProviderType.</param>
        void AddExtenderProviderType(Type extenderProviderType);
        /// <summary>
        /// Removes the specified extenderProviderType.
        /// </summary>
        /// <param name="extenderProviderType">The extenderProviderType.</param>
        void RemoveExtenderProviderType(Type extenderProviderType);


        /// <summary>
        /// Gets the Extender provider types.
        /// </summary>
        /// <value>The extender provider types.</value>
        Type[] ExtenderProviderTypes { get; }
    }
}
