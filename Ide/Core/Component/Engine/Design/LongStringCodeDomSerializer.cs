using System;
using System.CodeDom;
using System.ComponentModel.Design.Serialization;

namespace Core.Component.Engine.Design
{
    /// <summary>
    /// Custom code serializer class used for code generation only;
    /// it emits the value as a primitive expression.
    /// </summary>
    internal sealed class LongStringCodeDomSerializer : CodeDomSerializer
    {
        public override object Deserialize(
            IDesignerSerializationManager manager,
            object codeObject)
        {
            // Reading code back is rejected outright, so this serializer supports only the
            // generation direction; any attempt to load designer code through it fails instead of
            // returning a value.
            throw new InvalidOperationException("This class is only used for code generation, therefore Deserialize() is never expected to be called!");
        }

        public override object Serialize(
            IDesignerSerializationManager manager,
            object value)
        {
            // The value is emitted as a single literal expression, with no splitting or
            // concatenation.
            return new CodePrimitiveExpression(value);
        }
    }
}
