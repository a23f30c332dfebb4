using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Tools.OpcUa;
using Xunit;

namespace Tests.IdeFeatures2
{
    /// <summary>
    /// The tag browser's branch of a node: its children come sorted by name, and sorting them browses
    /// nothing below (a node's children are browsed when the tree opens it).
    /// </summary>
    public sealed class OpcUaBranchTests
    {
        [Fact]
        public void TheBranchIsSortedByNameWithoutBrowsingTheNodesBelow()
        {
            var browsed = 0;
            Func<string, LazyBrowseOpcUaNode> child = name => new LazyBrowseOpcUaNode(() => { browsed++; return new List<LazyBrowseOpcUaNode>(); }, new OpcUaNodeInfo { DisplayName = name });
            var result = new NodeExtractionResult<LazyBrowseOpcUaNode>(new LazyBrowseOpcUaNode(() => new List<LazyBrowseOpcUaNode>(), new OpcUaNodeInfo()), Array.Empty<string>());
            result.ExtractionSource.Children.Add(child("Tank"));
            result.ExtractionSource.Children.Add(child("Motor"));

            result.SortChildrenRecursively();

            Assert.Equal(new[] { "Motor", "Tank" }, result.ExtractionSource.Children.Select(c => c.Name));
            Assert.Equal(0, browsed);
        }
    }
}
