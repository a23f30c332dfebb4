using System;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls.Expressions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Expressions;
using Tests.CoreParts;
using Xunit;

namespace Tests.Services
{
    /// <summary>
    /// The expressions service the IDE's expressions tool registers works on the project's expression manager.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class ExpressionsToolTests
    {
        [Fact]
        public void TheServiceListsTheGroupsOfTheProjectsExpressionManagerAndDeletesByName()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(Start.TestTool(typeof(ExpressionsTool))));
            toolManager.LoadTools();
            toolManager.Start();
            var service = ServiceContainerCF.GetService<IExpressionsService>();

            var manager = new ExpressionManager();
            manager.Expressions.Add(new Expression("Double", "", "Maths", "", Guid.Empty));
            manager.Expressions.Add(new Expression("Half", "", "Maths", "", Guid.Empty));
            manager.Expressions.Add(new Expression("Plain", "", "", "", Guid.Empty));
            service.DeleteExpression("Half");

            Assert.Same(manager, service.ExpressionManager);
            Assert.Equal(new[] { "Maths" }, service.ExpressionGroups);
            Assert.Equal(2, manager.Expressions.Count);
        }
    }
}
