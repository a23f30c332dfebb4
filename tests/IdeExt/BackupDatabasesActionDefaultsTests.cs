using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// A new backup databases action gets its values from the editor's defaults, set when the action service
    /// hands the editor the action; Configure then unboxes the database flags as bools. The editors hold WPF
    /// controls, which Mono cannot load, so what their InitActionParameterValues sets is read from its IL.
    /// </summary>
    public sealed class BackupDatabasesActionDefaultsTests
    {
        private static readonly Dictionary<short, OperandType> OperandTypes = typeof(OpCodes)
            .GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(field => (OpCode)field.GetValue(null))
            .ToDictionary(code => code.Value, code => code.OperandType);

        [Fact]
        public void NewBackupAction_GetsEveryParameter_AndABoolForEachFlag()
        {
            var parameters = typeof(IDatabaseBackupService).GetMethods()
                .Single(method => method.GetCustomAttribute<ActionAttribute>()?.Name == "BackupDatabases")
                .GetParameters();
            var backup = Defaults("BackupDatabasesActionEditor");

            Assert.Equal(parameters.Select(parameter => parameter.Name).OrderBy(name => name), backup.Keys.OrderBy(name => name));
            Assert.All(parameters.Where(parameter => parameter.ParameterType == typeof(bool)), parameter => Assert.NotNull(backup[parameter.Name]));
        }

        /// <summary>
        /// The parameter names the editor's InitActionParameterValues passes to SetDefaultActionParameterIfNotSet,
        /// each with the bool constant given as its value (null for any other value).
        /// </summary>
        private static Dictionary<string, bool?> Defaults(string editorName)
        {
            using (var stream = File.OpenRead(typeof(Peldevio.ApplicationFramework.Tools.Action.ActionEditors.OperationKeys).Assembly.Location))
            using (var peReader = new PEReader(stream))
            {
                var reader = peReader.GetMetadataReader();
                var method = reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                    .Single(type => reader.GetString(type.Name) == editorName)
                    .GetMethods().Select(reader.GetMethodDefinition)
                    .Single(definition => reader.GetString(definition.Name) == "InitActionParameterValues");
                var il = peReader.GetMethodBody(method.RelativeVirtualAddress).GetILReader();

                var defaults = new Dictionary<string, bool?>();
                string name = null;
                bool? value = null;
                while (il.RemainingBytes > 0)
                {
                    byte first = il.ReadByte();
                    short code = first == 0xFE ? (short)(0xFE00 | il.ReadByte()) : first;
                    if (code == OpCodes.Ldstr.Value)
                    {
                        name = reader.GetUserString(MetadataTokens.UserStringHandle(il.ReadInt32() & 0xFFFFFF));
                        value = null;
                    }
                    else if (code == OpCodes.Ldc_I4_0.Value || code == OpCodes.Ldc_I4_1.Value)
                    {
                        value = code == OpCodes.Ldc_I4_1.Value;
                    }
                    else if (code == OpCodes.Call.Value || code == OpCodes.Callvirt.Value)
                    {
                        if (CalledName(reader, MetadataTokens.EntityHandle(il.ReadInt32())) == "SetDefaultActionParameterIfNotSet")
                        {
                            defaults.Add(name, value);
                        }
                    }
                    else
                    {
                        SkipOperand(ref il, OperandTypes[code]);
                    }
                }
                return defaults;
            }
        }

        private static string CalledName(MetadataReader reader, EntityHandle handle)
        {
            return handle.Kind == HandleKind.MethodDefinition
                ? reader.GetString(reader.GetMethodDefinition((MethodDefinitionHandle)handle).Name)
                : reader.GetString(reader.GetMemberReference((MemberReferenceHandle)handle).Name);
        }

        private static void SkipOperand(ref BlobReader il, OperandType operand)
        {
            switch (operand)
            {
                case OperandType.InlineNone:
                    return;
                case OperandType.ShortInlineBrTarget:
                case OperandType.ShortInlineI:
                case OperandType.ShortInlineVar:
                    il.Offset += 1;
                    return;
                case OperandType.InlineVar:
                    il.Offset += 2;
                    return;
                case OperandType.InlineI8:
                case OperandType.InlineR:
                    il.Offset += 8;
                    return;
                case OperandType.InlineSwitch:
                    il.Offset += 4 * il.ReadInt32();
                    return;
                default:
                    il.Offset += 4;
                    return;
            }
        }
    }
}
