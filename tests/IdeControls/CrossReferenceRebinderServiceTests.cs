using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Core.Api.CrossReference;
using Xunit;

namespace Tests.IdeControls
{
    public class CrossReferenceRebinderServiceTests
    {
        [Fact]
        public void TheFirstRebinderThatCanRebindIsChosenAndTheFallbackOtherwise()
        {
            // Composed as the IDE composes it: the service is a MEF export that imports the fallback rebinder.
            var serviceType = typeof(ICrossReferenceRebinderService).Assembly.GetType("CrossReferenceRebinderService", true);
            using (var container = new CompositionContainer(new TypeCatalog(serviceType)))
            {
                var fallback = new Fallback();
                container.ComposeExportedValue<IFallbackCrossReferenceRebinder>(fallback);
                var service = container.GetExportedValue<ICrossReferenceRebinderService>();

                var tags = new Rebinder("Tags");
                var secondTags = new Rebinder("Tags");
                var screens = new Rebinder("Screens");
                service.AddRebinder(tags);
                service.AddRebinder(secondTags);
                service.AddRebinder(screens);

                Assert.Same(tags, service.GetRebinder(null, "Tags"));
                Assert.Same(screens, service.GetRebinder(null, "Screens"));
                Assert.Same(fallback, service.GetRebinder(null, "Alarms"));
            }
        }

        private class Rebinder : ICrossReferenceRebinder
        {
            private readonly string category;

            public Rebinder(string category) => this.category = category;

            public bool CanRebind(ICrossReferenceItem item, string crossReferenceType) => crossReferenceType == category;

            public bool Rebind(object target, ICrossReferenceItem item, string crossReferenceType, string newName) => false;
        }

        private class Fallback : Rebinder, IFallbackCrossReferenceRebinder
        {
            public Fallback()
                : base(null)
            {
            }
        }
    }
}
