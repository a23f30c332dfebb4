using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Text;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Security;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeSerial
{
    /// <summary>
    /// An older designer's screens, and a touch key with a security level and a screen jump. The converters take WPF types,
    /// which Mono can't load: the names the converters parse and pass on are read from their IL in the IDE
    /// assembly, the screen's jump action from its [Action] attribute there.
    /// </summary>
    public class DesignerImportSecurityAndJumpTests
    {
        private const string Converters = "Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager";

        [Fact]
        public void ATouchKeysLevelIsTheGroupSeededInThatPlaceAndItsPressJumpsWithTheScreensShowAction()
        {
            using (var stream = File.OpenRead(typeof(SecurityDesignerHelper).Assembly.Location))
            using (var pe = new PEReader(stream))
            {
                var reader = pe.GetMetadataReader();
                // SetSecurityLevel parses its prefix and the level into SecurityGroups: level 3 is the third group seeded
                string prefix = IlStrings(pe, reader, Converters + ".Converters", "GraphicsControlConverter", "SetSecurityLevel").Single(s => s != "SecurityLevel");
                var groups = new BindingList<ISecurityGroup>();
                var security = new ServiceDouble<ISecurityService>().On("get_Groups", _ => groups).Service;
                var helper = new SecurityDesignerHelper(new LazyWrapper<ISecurityService>(() => security));
                for (int i = 1; i <= 3; i++)
                    groups.Add(new SecurityGroup("GROUP_" + i, helper.GetNextSecurityGroupsEnum()));
                Assert.Equal(groups[2].Group, (SecurityGroups)Enum.Parse(typeof(SecurityGroups), prefix + 3));
                // a screen's security group is parsed the same way
                Assert.Equal(prefix, IlStrings(pe, reader, Converters + ".Converters", "GraphicBlockConverter", "SetSecurityGroup").Single(s => s != "SecurityGroup"));

                Assert.Equal(ShowScreenActionName(reader), Assert.Single(IlStrings(pe, reader, Converters, "ConverterBase", "SetScreenJumpAction")));
                Assert.Equal(IlStrings(pe, reader, Converters + ".Converters.ButtonConverters", "ButtonConverter", "IMacroActionHandler.get_PressEventName"),
                    IlStrings(pe, reader, Converters + ".Converters.ButtonConverters", "ButtonConverter", "SetJumpAction"));
            }
        }

        [Fact]
        public void TheContainerNumbersEveryScreenThatTheScreenConvertersAreRegisteredFor()
        {
            using (var stream = File.OpenRead(typeof(SecurityDesignerHelper).Assembly.Location))
            using (var pe = new PEReader(stream))
            {
                // the graphic block converter looks its block number up in what Convert collects from these elements
                var reader = pe.GetMetadataReader();
                var collected = IlStrings(pe, reader, Converters + ".Converters", "BlockContainerConverter", "Convert");
                Assert.Contains(ElementName(reader, "GraphicBlockConverter"), collected);
                Assert.Contains(ElementName(reader, "ADPPopupScreenConverter"), collected);
            }
        }

        /// <summary>The element name a converter type's [ElementConverter] gives.</summary>
        private static string ElementName(MetadataReader reader, string type)
        {
            var attribute = Type(reader, Converters + ".Converters", type).GetCustomAttributes().Select(reader.GetCustomAttribute).Single(a =>
                a.Constructor.Kind == HandleKind.MethodDefinition && reader.GetString(reader.GetTypeDefinition(
                    reader.GetMethodDefinition((MethodDefinitionHandle)a.Constructor).GetDeclaringType()).Name) == "ElementConverterAttribute");
            var value = reader.GetBlobReader(attribute.Value);
            value.ReadUInt16();
            return value.ReadSerializedString();
        }

        /// <summary>The name Screen.Show's action is registered under (ActionService takes ActionAttribute.Name).</summary>
        private static string ShowScreenActionName(MetadataReader reader)
        {
            var show = Method(reader, "Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign", "Screen", "Show");
            var nameProperty = new byte[] { 0x54, 0x0E, 4 }.Concat(Encoding.UTF8.GetBytes("Name")).ToArray();
            foreach (var handle in show.GetCustomAttributes())
            {
                var blob = reader.GetBlobBytes(reader.GetCustomAttribute(handle).Value);
                for (int i = 0; i + nameProperty.Length < blob.Length; i++)
                {
                    if (blob.Skip(i).Take(nameProperty.Length).SequenceEqual(nameProperty))
                    {
                        var value = reader.GetBlobReader(reader.GetCustomAttribute(handle).Value);
                        value.Offset = i + nameProperty.Length;
                        return value.ReadSerializedString();
                    }
                }
            }
            return null;
        }

        /// <summary>The strings a method's IL loads (ldstr; constants are compiled in as such).</summary>
        private static List<string> IlStrings(PEReader pe, MetadataReader reader, string ns, string type, string method)
        {
            var il = pe.GetMethodBody(Method(reader, ns, type, method).RelativeVirtualAddress).GetILBytes();
            var strings = new List<string>();
            for (int i = 0; i + 4 < il.Length; i++)
            {
                if (il[i] == 0x72 && il[i + 4] == 0x70)
                    strings.Add(reader.GetUserString(MetadataTokens.UserStringHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF)));
            }
            return strings;
        }

        private static TypeDefinition Type(MetadataReader reader, string ns, string type)
        {
            return reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                .Single(t => reader.GetString(t.Namespace) == ns && reader.GetString(t.Name) == type);
        }

        private static MethodDefinition Method(MetadataReader reader, string ns, string type, string method)
        {
            return Type(reader, ns, type).GetMethods().Select(reader.GetMethodDefinition).Single(m => reader.GetString(m.Name) == method || reader.GetString(m.Name).EndsWith("." + method));
        }
    }
}
