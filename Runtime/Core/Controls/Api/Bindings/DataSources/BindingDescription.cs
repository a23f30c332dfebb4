/*
 * Immutable pairing of a binding source description with a target description, both asserted
 * non-null at construction and exposed through read-only properties.
 */
using Core.Utilities.Assertion;

namespace Core.Controls.Api.Bindings.DataSources
{
    public sealed class BindingDescription
    {
        private readonly BindingSourceDescription m_Source;
        private readonly BindingTargetDescription m_Target;

        /// <summary>
        /// Both arguments are stored as references, so the source and target instances are shared
        /// with the caller rather than copied.
        /// </summary>
        public BindingDescription(BindingSourceDescription source, BindingTargetDescription target)
        {
            Assert.IsNotNull(source);
            Assert.IsNotNull(target);

            m_Source = source;
            m_Target = target;
        }

        public BindingSourceDescription Source
        {
            get { return m_Source; }
        }

        public BindingTargetDescription Target
        {
            get { return m_Target; }
        }
    }
}
