using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Tools.MessageLibrary;
using Peldevio.ApplicationFramework.Tools.ProjectManager.CrossReference;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// The cross reference view's entry for the text library: its item name, its number of groups
    /// and the number of texts in all groups.
    /// </summary>
    public sealed class TextLibraryMetadataFinderTests
    {
        [Fact]
        public void FindReferences_CountsGroupsAndTheTextsOfAllGroups()
        {
            var library = new MessageLibrary();
            library.Groups.Add(NewGroup(3));
            library.Groups.Add(NewGroup(5));
            var finder = (CrossReferenceFinder)Activator.CreateInstance(
                typeof(DesignerProjectItemMetadata).Assembly.GetType("Peldevio.ApplicationFramework.Tools.MessageLibrary.CrossReference.TextLibraryMetadataFinder", true), true);
            var container = new Container();

            finder.FindReferences<object, object>(container, library, null);

            var metadata = (DesignerProjectItemMetadata)container.Items.Single();
            Assert.Equal("TextLibrary", metadata.ItemName);
            Assert.Equal(new[] { "2", "8" }, metadata.Details.Select(detail => detail.Value).ToArray());
        }

        private static MessageGroup NewGroup(int texts)
        {
            var group = new MessageGroup();
            for (int i = 0; i < texts; i++)
            {
                group.Messages.Add(new MessageItem());
            }
            return group;
        }

        private sealed class Container : ICrossReferenceContainerSignature
        {
            public readonly List<ICrossReferenceItem> Items = new List<ICrossReferenceItem>();

            public void AddReference(ICrossReferenceItem item)
            {
                Items.Add(item);
            }
        }
    }
}
