using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Controls.Api.AsmMeta;
using Microsoft.CSharp;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders;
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

        private static void Compile(string path, string source)
        {
            Assert.False(new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters(new[] { "System.dll" }, path), source).Errors.HasErrors);
        }

        // Reflection-only loads find their references here (the IDE's resolver looks in the Compact Framework SDK first, which this machine lacks).
        private static Assembly ResolveReflectionOnly(object sender, ResolveEventArgs args)
        {
            return Assembly.ReflectionOnlyLoad(args.Name);
        }

        [Fact]
        public void TheMetadataAssemblysTypeAndPropertyAttributesReachTheTypeDescription()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Compile(Path.Combine(folder, "Library.dll"), "namespace L { public class Gauge { public int Value { get; set; } } }");
            Compile(Path.Combine(folder, "Library.asmmeta.dll"), "namespace L { [System.ComponentModel.Category(\"meta\")] public class Gauge { [System.ComponentModel.Description(\"meta\")] public int Value { get; set; } } }");
            Type type = Assembly.LoadFrom(Path.Combine(folder, "Library.dll")).GetType("L.Gauge");

            TypeDescriptionProvider provider = new AsmMetaTypeDescriptionProviderBuilder(type)
                .AddAttributeProvider(new AsmMetaAttributeProvider())
                .AddPropertyDescriptorProvider(new AsmPropertyDescriptorProvider())
                .Build();
            TypeDescriptor.AddProvider(provider, type);
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += ResolveReflectionOnly;
            try
            {
                Assert.Equal("meta", ((CategoryAttribute)TypeDescriptor.GetAttributes(type)[typeof(CategoryAttribute)]).Category);
                Assert.Equal("meta", TypeDescriptor.GetProperties(type)["Value"].Description);
            }
            finally
            {
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= ResolveReflectionOnly;
                TypeDescriptor.RemoveProvider(provider, type);
            }
        }
    }
}
