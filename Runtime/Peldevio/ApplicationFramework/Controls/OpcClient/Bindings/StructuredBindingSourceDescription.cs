/*
 * Describes a named binding source that does not support expressions, and treats two descriptions
 * as equal when their names match ignoring case.
 */
namespace Peldevio.ApplicationFramework.Controls.OpcClient.Bindings
{
    public class StructuredBindingSourceDescription : TagBindingSourceDescriptionBase
    {
        public StructuredBindingSourceDescription(string name) : base(name)
        {
            this.SupportsExpressions = false;
        }

        public override bool Equals(object obj)
        {
            var description = obj as StructuredBindingSourceDescription;
            if (description == null)
            {
                return false;
            }

            // With ignoreCase true, "Tag1" and "TAG1" compare as 0 and so are equal; two null
            // names also compare as 0.
            return string.Compare(this.Name, description.Name, true) == 0;
        }

        public override int GetHashCode()
        {
            if (this.Name == null)
            {
                return 0;
            }
            return this.Name.GetHashCode();
        }
    }
}
