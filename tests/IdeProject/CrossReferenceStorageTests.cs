using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Xunit;

namespace Tests.IdeProject
{
    // The cross reference store of a designer: its finders fill one container per category from the
    // designer's objects, the IDE queries the containers by category, and the store is written to and
    // read back from the designer's cross reference file.
    public class CrossReferenceStorageTests
    {
        [Fact]
        public void UpdateFillsEachCategoryFromTheTargetsAndTheQueryReturnsOnlyTheAskedCategories()
        {
            var source = new Designer("Screen1", new Button("Button1", "Tag1", "Screen2"), new Button("Button2", "Tag2", null));
            var storage = new CrossReferenceStorage(source, Service(new Provider("DataItem"), new Provider("Screen")), new IDetailedCrossReferenceTargetProvider[0]);

            storage.UpdateReferences(_ => true);

            Assert.Equal(new[] { "Tag1", "Tag2" }, storage.GetReferences(new[] { "DataItem" }).Select(item => item.TargetName));
            Assert.Equal(new[] { "Screen2" }, storage.GetReferences(new[] { "Screen" }).Select(item => item.TargetName));
            Assert.Equal(3, storage.GetReferences(new[] { "DataItem", "Screen" }).Count());
            Assert.Equal("Button1", storage.GetReferences(new[] { "Screen" }).Single().SourceFullName);
        }

        [Fact]
        public void AnUpdateOfOneCategoryDropsItsStaleReferencesAndKeepsTheOtherCategories()
        {
            var button = new Button("Button1", "Tag1", "Screen2");
            var source = new Designer("Screen1", button);
            var storage = new CrossReferenceStorage(source, Service(new Provider("DataItem"), new Provider("Screen")), new IDetailedCrossReferenceTargetProvider[0]);
            storage.UpdateReferences(_ => true);

            button.Tag = "Tag9";
            button.Screen = null;
            storage.UpdateReferences(provider => provider.CategoryName == "DataItem");

            Assert.Equal(new[] { "Tag9" }, storage.GetReferences(new[] { "DataItem" }).Select(item => item.TargetName));
            Assert.Equal(new[] { "Screen2" }, storage.GetReferences(new[] { "Screen" }).Select(item => item.TargetName));
        }

        [Fact]
        public void SavedReferencesAreReadBackByTheNextStoreOfTheDesigner()
        {
            var source = new Designer("Screen1", new Button("Button1", "Tag1", "Screen2"));
            var service = Service(new Provider("DataItem"), new Provider("Screen"));
            var storage = new CrossReferenceStorage(source, service, new IDetailedCrossReferenceTargetProvider[0]);
            storage.UpdateReferences(_ => true);
            storage.Save();

            source.Targets.Clear();
            var reloaded = new CrossReferenceStorage(source, service, new IDetailedCrossReferenceTargetProvider[0]);
            reloaded.Load(false);

            var tag = reloaded.GetReferences(new[] { "DataItem" }).Single();
            Assert.Equal("Tag1", tag.TargetName);
            Assert.Equal("Button1", tag.SourceFullName);
            Assert.Equal(new[] { "Screen2" }, reloaded.GetReferences(new[] { "Screen" }).Select(item => item.TargetName));
        }

        [Fact]
        public void AnUnreadableFileIsRebuiltFromTheTargetsAndWrittenAgain()
        {
            var source = new Designer("Screen1", new Button("Button1", "Tag1", null));
            source.Stored = System.Text.Encoding.UTF8.GetBytes("<CrossReferences Version=");
            var storage = new CrossReferenceStorage(source, Service(new Provider("DataItem")), new IDetailedCrossReferenceTargetProvider[0]);

            storage.Load();

            Assert.Equal(new[] { "Tag1" }, storage.GetReferences(new[] { "DataItem" }).Select(item => item.TargetName));
            Assert.Contains("Tag1", System.Text.Encoding.UTF8.GetString(source.Stored));
        }

        [Fact]
        public void DetailedTargetsAreSearchedOnceEvenWhenReachedTwice()
        {
            var shared = new Button("Inner", "Tag5", null);
            var source = new Designer("Screen1", new Group(shared), new Group(shared));
            var storage = new CrossReferenceStorage(source, Service(new Provider("DataItem")), new IDetailedCrossReferenceTargetProvider[] { new GroupDetails() });

            storage.UpdateReferences(_ => true);

            Assert.Equal(new[] { "Tag5" }, storage.GetReferences(new[] { "DataItem" }).Select(item => item.TargetName));
        }

        public class Button
        {
            public Button(string name, string tag, string screen)
            {
                Name = name;
                Tag = tag;
                Screen = screen;
            }

            public string Name { get; }
            public string Tag { get; set; }
            public string Screen { get; set; }
        }

        public class Group
        {
            public Group(params object[] items)
            {
                Items = items;
            }

            public object[] Items { get; }
        }

        private sealed class GroupDetails : IDetailedCrossReferenceTargetProvider
        {
            public IEnumerable GetDetailedTargets(object target)
            {
                return (target as Group)?.Items ?? new object[0];
            }
        }

        // Finds, on each button, the tag (DataItem) or the screen (Screen) it names.
        private sealed class Finder : ICrossReferenceFinder
        {
            public Finder(string categoryName)
            {
                CategoryName = categoryName;
            }

            public string CategoryName { get; }

            public void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
            {
                var button = target as Button;
                var name = button == null ? null : CategoryName == "DataItem" ? button.Tag : button.Screen;
                if (name != null)
                {
                    storageContainer.AddReference(new CrossReferenceItem(name, CategoryName, button.Name));
                }
            }
        }

        private sealed class Provider : ICrossReferenceProvider
        {
            public Provider(string categoryName)
            {
                CategoryName = categoryName;
            }

            public string CategoryName { get; }
            public bool SupportsFinding => true;
            public bool SupportsRebinding => false;
            public bool SupportsUnpersistedValidation => false;
            public IEnumerable<XmlStorageMapping> AdditionalXmlStorageMapping => new[] { new XmlStorageMapping("Reference", typeof(CrossReferenceItem)) };
            public bool SupportsCreatingFinderFor(ICrossReferenceItemSourceSignature crossReferenceItemSource) => true;
            public ICrossReferenceFinder CreateFinder(ICrossReferenceItemSourceSignature crossReferenceItemSource) => new Finder(CategoryName);
            public ICrossReferenceRebinder CreateCrossReferenceRebinder() => null;
        }

        // The project's cross reference service (internal), holding the given providers.
        private static ICrossReferenceService Service(params Provider[] providers)
        {
            return (ICrossReferenceService)Activator.CreateInstance(typeof(CrossReferenceItem).Assembly.GetType("CrossReferenceService", true),
                new Lazy<ICrossReferenceRebinderService>(() => null), new Lazy<ICrossReferenceItemSourceProvider>(() => null), providers);
        }

        // A designer: its objects, and its cross reference file kept in memory.
        private sealed class Designer : ICrossReferenceItemSource
        {
            public Designer(string name, params object[] targets)
            {
                Name = name;
                Targets = targets.ToList();
            }

            public string Name { get; }
            public List<object> Targets { get; }
            public byte[] Stored { get; set; }

            public IEnumerable GetTargets() => Targets;
            public IEnumerable<T> GetReferences<T>(params string[] categoryNames) where T : class, ICrossReferenceItem => Enumerable.Empty<T>();
            public void Reinitialize() { }
            public bool IsPersisted() => true;
            public Stream GetStreamRead() => Stored == null ? null : new MemoryStream(Stored);
            public Stream GetStreamWrite() => new SavingStream(this);

            private sealed class SavingStream : MemoryStream
            {
                private readonly Designer designer;

                public SavingStream(Designer designer)
                {
                    this.designer = designer;
                }

                protected override void Dispose(bool disposing)
                {
                    designer.Stored = ToArray();
                    base.Dispose(disposing);
                }
            }
        }
    }
}
