using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using Core.Component.Engine.Design;
using Xunit;

namespace Tests.IdeControls
{
    public class CodeDomSerializationProviderTests
    {
        [Fact]
        public void ADictionaryIsWrittenAsAddCallsOnTheExpressionItIsReachedBy()
        {
            IDesignerSerializationProvider provider = new CodeFormattingCodeDomSerializationProvider();
            var manager = new DesignerSerializationManager();
            using (manager.CreateSession())
            {
                var serializer = (CodeDomSerializer)provider.GetSerializer(manager, null, typeof(Dictionary<string, int>), typeof(CodeDomSerializer));
                Assert.Null(provider.GetSerializer(manager, serializer, typeof(Hashtable), typeof(CodeDomSerializer)));

                var dictionary = new Dictionary<string, int> { { "Speed", 3 } };
                var target = new CodeVariableReferenceExpression("limits");
                manager.Context.Push(new ExpressionContext(target, dictionary.GetType(), null, dictionary));
                var statements = (CodeStatementCollection)serializer.Serialize(manager, dictionary);

                var call = (CodeMethodInvokeExpression)((CodeExpressionStatement)Assert.Single(statements)).Expression;
                Assert.Equal("Add", call.Method.MethodName);
                Assert.Same(target, call.Method.TargetObject);
                Assert.Equal("Speed", ((CodePrimitiveExpression)call.Parameters[0]).Value);
                Assert.Equal(3, ((CodePrimitiveExpression)call.Parameters[1]).Value);
            }
        }
    }
}
