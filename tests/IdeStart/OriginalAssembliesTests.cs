using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.IdeStart;
using Peldevio.ApplicationFramework.Tools.SNTP;
using Xunit;

namespace Tests.IdeStart
{
    public class OriginalAssembliesTests
    {
        /// <summary>
        /// A root component names its designer "…, ToolsIde"; DesignerProjectItem.RootDesignerType
        /// hands that string to Type.GetType, which finds the designer in Ide once the start registered the map.
        /// </summary>
        [Fact]
        public void DesignerNamedByToolsIdeResolvesToTheIdeType()
        {
            OriginalAssemblies.Register();
            var name = typeof(SntpClientRootComponent).GetCustomAttributes(typeof(PeldevioDesignerAttribute), true)
                .OfType<PeldevioDesignerAttribute>().Single().DesignerTypeName;

            Assert.Equal(typeof(SntpClientRootDesigner), Type.GetType(name));
        }

        /// <summary>
        /// Every root designer and property page a built component names by string resolves through the map
        /// to a built type (only the types no part holds, or still left out, do not), and every root designer
        /// built is named by a component.
        /// </summary>
        [Fact]
        public void DesignersAndPropertyPagesNamedOnBuiltTypesResolve()
        {
            OriginalAssemblies.Register();
            var names = new[] { typeof(PeldevioDesignerAttribute).Assembly, typeof(DesignerBase).Assembly }
                .SelectMany(LoadableTypes)
                .SelectMany(TypeNamesOn)
                .Distinct().ToList();

            // Named types no part holds (SymbolRootDesigner, the transfer client's page) or files still left out (printer, VNC pages).
            var absent = new[]
            {
                "Peldevio.ApplicationFramework.Tools.Printer.PropertyPages.PrinterPropertyPage",
                "Peldevio.ApplicationFramework.Tools.Symbol.Design.SymbolRootDesigner",
                "Peldevio.ApplicationFramework.Tools.Transfer.PropertyPages.ProjectTransferPropertyPage",
                "Peldevio.ApplicationFramework.Tools.VncServer.PropertyPages.VncServerPropertyPage",
            };
            Assert.Empty(names.Where(name => !Resolves(name)).Select(name => name.Split(',')[0]).Except(absent));

            var named = names.Select(name => Type.GetType(name, false)).ToList();
            var unnamed = LoadableTypes(typeof(DesignerBase).Assembly)
                .Where(type => IsRootDesigner(type) && !named.Contains(type));
            Assert.Empty(unnamed);
        }

        static Type[] LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        static bool IsRootDesigner(Type type)
        {
            try { return type.IsSubclassOf(typeof(DesignerBase)) && !type.IsAbstract; }
            catch (TypeLoadException) { return false; } // a type whose fields are WPF types
        }

        static string[] TypeNamesOn(Type type)
        {
            try
            {
                return type.GetCustomAttributesData()
                    .Where(a => a.AttributeType == typeof(PeldevioDesignerAttribute) || a.AttributeType == typeof(DesignerAttribute) || a.AttributeType == typeof(PropertyPageAttribute))
                    .Select(a => a.ConstructorArguments[0].Value).OfType<string>().ToArray();
            }
            catch (FileNotFoundException) { return new string[0]; } // an attribute of a WPF type Mono can't read
        }

        static bool Resolves(string name) => Type.GetType(name, false) != null;
    }
}
