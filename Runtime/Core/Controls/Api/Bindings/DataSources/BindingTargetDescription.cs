/*
 * Identifies a binding target as one object instance plus a property name, both asserted non-null
 * and held in readonly fields, so neither can change after construction.
 */
using Core.Utilities.Assertion;

namespace Core.Controls.Api.Bindings.DataSources
{
    public sealed class BindingTargetDescription
    {
        private readonly object m_Target;
        private readonly string m_PropertyName;

        public BindingTargetDescription(object target, string propertyName)
        {
            Assert.IsNotNull(target);
            Assert.IsNotNull(propertyName);

            m_Target = target;
            m_PropertyName = propertyName;
        }

        public object Target
        {
            get { return m_Target; }
        }

        public string PropertyName
        {
            get { return m_PropertyName; }
        }
    }
}
