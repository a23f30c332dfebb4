using System.CodeDom;
using System.Collections;
using System.ComponentModel.Design.Serialization;

namespace Core.Component.Engine.Design
{
    /// <summary>
    /// Serializer for dictionaries: each entry becomes an Add(key, value) call on the dictionary,
    /// reached through the expression the serialization manager holds for it (a property's
    /// value is filled where it stands), else through a new local instance.
    /// </summary>
    internal sealed class DictionaryCodeDomSerializer : CodeDomSerializer
    {
        public static readonly DictionaryCodeDomSerializer Default = new DictionaryCodeDomSerializer();

        public override object Serialize(
            IDesignerSerializationManager manager,
            object value)
        {
            var dictionary = (IDictionary)value;
            var statements = new CodeStatementCollection();

            CodeExpression target = null;
            var expressionContext = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
            if (expressionContext != null && expressionContext.PresetValue == value)
            {
                target = expressionContext.Expression;
            }
            else
            {
                string name = GetUniqueName(manager, value);
                statements.Add(new CodeVariableDeclarationStatement(value.GetType(), name, new CodeObjectCreateExpression(value.GetType())));
                target = new CodeVariableReferenceExpression(name);
                SetExpression(manager, value, target);
            }

            foreach (DictionaryEntry entry in dictionary)
            {
                CodeExpression keyExpression = SerializeToExpression(manager, entry.Key);
                CodeExpression valueExpression = SerializeToExpression(manager, entry.Value);
                statements.Add(new CodeMethodInvokeExpression(target, "Add", keyExpression, valueExpression));
            }

            return statements;
        }
    }
}
