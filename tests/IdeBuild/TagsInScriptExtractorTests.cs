using System;
using System.Collections.Generic;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Expressions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.Expressions;
using Peldevio.ApplicationFramework.Tools.Script.Validation;
using Tests.CoreParts;
using Xunit;

namespace Tests.IdeBuild
{
    /// <summary>
    /// The tags an expression's script names, as the build's cyclic expression check reads them:
    /// each marked name ends at the first character a name cannot hold.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class TagsInScriptExtractorTests
    {
        [Fact]
        public void ANameFollowedOnlyByAnOperatorOrBracketIsFound()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(Start.TestTool(typeof(ExpressionsTool))));
            toolManager.LoadTools();
            toolManager.Start();
            var manager = new ExpressionManager();
            manager.Expressions.Add(new Expression("Sum", "", "", "($tmp$Tag1+$tmp$Tag2)", Guid.Empty));
            var extractor = new TagsInScriptExtractor(new HashSet<string> { "__LTag1", "__LTag2" },
                new LazyWrapper<INameCreationService>(() => new NameCreationService()), ServiceContainerCF.GetServiceLazy<IExpressionsService>());

            Assert.Equal(new[] { "__LTag1", "__LTag2" }, extractor.ExtractReferencedTags("Sum"));
        }
    }
}
