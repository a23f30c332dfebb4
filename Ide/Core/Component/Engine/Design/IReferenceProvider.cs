namespace Core.Component.Engine.Design
{
    /// <summary>
    /// Interface definition <see cref="IReferenceProvider"/>
    /// </summary>
    /// <remarks>
    /// <para>
    /// This interface contains members for resolving references within the designer.
    /// </para>
    /// <para>
    /// [Initial Coding]
    /// </para>
    /// </remarks>
    public interface IReferenceProvider
    {
        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>The full name.</returns>
        string GetFullName(object root);

        /// <summary>
        /// Gets the object.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The object or component.</returns>
        object GetObject(string name);

        /// <summary>
        /// Gets the references.
        /// </summary>
        /// <value>The references.</value>
        object[] Objects { get; }

    }
}
