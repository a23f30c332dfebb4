/*
 * Describes a binding source by name, display name, full name and whether it supports expressions;
 * derived classes can still change these through the protected setters.
 */
namespace Core.Controls.Api.Bindings.DataSources
{
    public class BindingSourceDescription
    {
        /// <summary>
        /// The parameterless form leaves all three names null and expressions unsupported.
        /// </summary>
        public BindingSourceDescription() : this(null, null, null, false)
        {
        }

        public BindingSourceDescription(string name, string displayName, string fullName, bool supportsExpressions)
        {
            Name = name;
            DisplayName = displayName;
            FullName = fullName;
            SupportsExpressions = supportsExpressions;
        }

        public string Name { get; protected set; }

        public string DisplayName { get; protected set; }

        public string FullName { get; protected set; }

        public bool SupportsExpressions { get; protected set; }
    }
}
