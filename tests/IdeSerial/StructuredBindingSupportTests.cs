using System;
using System.Linq;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Controls.Bindings;
using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
using Peldevio.ApplicationFramework.SignatureInterfaces.Data;
using Xunit;

namespace Tests.IdeSerial
{
    public class StructuredBindingSupportTests
    {
        private sealed class AddressSource : IAddressBindingSourceDescription
        {
            public string FullName { get; set; }
            public IAddressDescriptor AddressDescriptor => null;
        }

        private sealed class AddressBinding : IAddressBindingDescription
        {
            public IAddressBindingSourceDescription AddressBindingSourceDescription { get; set; }
            public BindingTargetDescription Target { get; set; }
        }

        [Fact]
        public void AnAddressBindingBecomesABindingFromTheSourceOfTheSameFullNameToItsTarget()
        {
            Type serviceType = typeof(IStructuredBindingSupportService).Assembly
                .GetType("Peldevio.ApplicationFramework.Tools.StructuredTag.Services.StructuredBindingSupportService", true);
            var service = (IStructuredBindingSupportService)Activator.CreateInstance(serviceType, new object[] { null, null });
            var source = new BindingSourceDescription("Speed", "Speed", "Tags.Motor1.Speed", false);
            var target = new BindingTargetDescription(new object(), "Value");
            var binding = new AddressBinding { AddressBindingSourceDescription = new AddressSource { FullName = "Tags.Motor1.Speed" }, Target = target };

            BindingDescription result = service.ConvertToBindingDescriptions(new[] { source }, new IAddressBindingDescription[] { binding }).Single();

            Assert.Same(source, result.Source);
            Assert.Same(target, result.Target);
        }
    }
}
