using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors;
using Xunit;

namespace Tests.IdeExt
{
    /// <summary>
    /// The backup databases action is offered with its editor: the backup service's action names the
    /// editor the IDE holds, and every parameter of that action is a name the editor writes.
    /// </summary>
    public sealed class BackupDatabasesActionParameterNamesTests
    {
        private const string EditorNamespace = "Peldevio.ApplicationFramework.Tools.Database.BackupDatabases";
        private const string EditorName = "BackupDatabasesActionEditor";

        [Fact]
        public void BackupActionParameters_AreTheNamesTheEditorWrites()
        {
            var actionMethods = typeof(IDatabaseBackupService).GetMethods()
                .Where(method => method.GetCustomAttribute<ActionAttribute>()?.EditorTypeName?.StartsWith(EditorNamespace + "." + EditorName + ",") == true)
                .ToList();

            Assert.Single(actionMethods);
            var written = EditorStringConstants();
            Assert.All(actionMethods[0].GetParameters(), parameter => Assert.Contains(parameter.Name, written));
        }

        // The editor's type holds a WPF control, which Mono cannot load: its constants are read
        // from the IDE assembly's metadata instead.
        private static List<string> EditorStringConstants()
        {
            using (var stream = File.OpenRead(typeof(OperationKeys).Assembly.Location))
            using (var peReader = new PEReader(stream))
            {
                var reader = peReader.GetMetadataReader();
                var type = reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                    .Single(definition => reader.GetString(definition.Name) == EditorName && reader.GetString(definition.Namespace) == EditorNamespace);
                var constants = new List<string>();
                foreach (var handle in type.GetFields())
                {
                    var constantHandle = reader.GetFieldDefinition(handle).GetDefaultValue();
                    if (constantHandle.IsNil)
                    {
                        continue;
                    }
                    var constant = reader.GetConstant(constantHandle);
                    if (constant.TypeCode == ConstantTypeCode.String)
                    {
                        constants.Add(reader.GetBlobReader(constant.Value).ReadConstant(ConstantTypeCode.String) as string);
                    }
                }
                return constants;
            }
        }
    }
}
