using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters;
using Xunit;

namespace Tests.IdeTools
{
    public class AsmMetaTypeDescriptionTests
    {
        [Description("own")]
        public class Described
        {
            public int Value { get; set; }
        }

        private sealed class FixedAttributes : IAttributeProvider
        {
            private readonly Attribute[] attributes;
            public FixedAttributes(params Attribute[] attributes) { this.attributes = attributes; }
            public IEnumerable<Attribute> GetAttributes(Type type) { return type == typeof(Described) ? attributes : new Attribute[0]; }
        }

        private sealed class HideAll : IPropertyDescriptorProvider
        {
            public PropertyDescriptorCollection GetProperties(Type type, PropertyDescriptorCollection properties)
            {
                return new PropertyDescriptorCollection(properties.Cast<PropertyDescriptor>()
                    .Select(p => TypeDescriptor.CreateProperty(p.ComponentType, p, new BrowsableAttribute(false))).ToArray());
            }
        }

        [Fact]
        public void TheTypesOwnAttributesStayAndTheFirstProviderOfAKindWins()
        {
            TypeDescriptionProvider provider = new AsmMetaTypeDescriptionProviderBuilder(typeof(Described))
                .AddAttributeProvider(new FixedAttributes(new DescriptionAttribute("first"), new CategoryAttribute("first")))
                .AddAttributeProvider(new FixedAttributes(new CategoryAttribute("second"), new DisplayNameAttribute("second")))
                .AddPropertyDescriptorProvider(new HideAll())
                .Build();
            TypeDescriptor.AddProvider(provider, typeof(Described));
            try
            {
                AttributeCollection attributes = TypeDescriptor.GetAttributes(typeof(Described));
                Assert.Equal("own", ((DescriptionAttribute)attributes[typeof(DescriptionAttribute)]).Description);
                Assert.Equal("first", ((CategoryAttribute)attributes[typeof(CategoryAttribute)]).Category);
                Assert.Equal("second", ((DisplayNameAttribute)attributes[typeof(DisplayNameAttribute)]).DisplayName);

                // The filter sees the attributes the property provider adds.
                Assert.Empty(TypeDescriptor.GetProperties(typeof(Described), new Attribute[] { BrowsableAttribute.Yes }));
            }
            finally
            {
                TypeDescriptor.RemoveProvider(provider, typeof(Described));
            }
        }

        [AttributeUsage(AttributeTargets.Class)]
        public sealed class SampleAttribute : Attribute
        {
            public SampleAttribute(Type type, EditorBrowsableState state) { Type = type; State = state; }
            public Type Type { get; }
            public EditorBrowsableState State { get; }
            public string Note { get; set; }
        }

        [Sample(typeof(int), EditorBrowsableState.Advanced, Note = "n")]
        private class Sampled
        {
        }

        [Fact]
        public void AttributeDataBecomesAttributesWithTypesEnumsAndNamedValues()
        {
            Attribute[] attributes = CustomAttributeDataConverter.Convert(CustomAttributeData.GetCustomAttributes(typeof(Sampled)));

            SampleAttribute sample = Assert.IsType<SampleAttribute>(Assert.Single(attributes));
            Assert.Equal(typeof(int), sample.Type);
            Assert.Equal(EditorBrowsableState.Advanced, sample.State);
            Assert.Equal("n", sample.Note);
        }
    }
}
