using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// The recipe import/export action editors write the parameters the runtime's recipe actions
    /// take: every parameter of the runtime method whose action names one of these editors is a
    /// parameter name the database action editor (or its recipe file name key) writes.
    /// </summary>
    public sealed class DatabaseActionParameterNamesTests
    {
        // By name: once a test has loaded every type of the IDE (the editors' base failing under Mono), Mono refuses them all.
        private const string EditorNamespace = "Peldevio.ApplicationFramework.Tools.Action.ActionEditors.";

        [Fact]
        public void RecipeActionParameters_AreTheNamesTheEditorWrites()
        {
            var written = new HashSet<string>(EditorStringConstants("DatabaseActionEditorBase")) { OperationKeys.FILENAME };

            var actionMethods = typeof(Peldevio.ApplicationFramework.Tools.Recipe.Recipe).GetMethods()
                .Where(method =>
                {
                    var action = method.GetCustomAttribute<ActionAttribute>();
                    return action != null
                        && (action.EditorTypeName.StartsWith(EditorNamespace + nameof(RecipeExportActionEditor) + ",")
                            || action.EditorTypeName.StartsWith(EditorNamespace + nameof(RecipeImportActionEditor) + ","));
                })
                .ToList();

            Assert.Equal(2, actionMethods.Count);
            foreach (var method in actionMethods)
            {
                Assert.All(method.GetParameters(), parameter => Assert.Contains(parameter.Name, written));
            }
        }

        // The editor's type holds WPF controls, which Mono cannot load: its constants are read
        // from the assembly's metadata instead.
        internal static IEnumerable<string> EditorStringConstants(string editorName)
        {
            using (var stream = File.OpenRead(typeof(OperationKeys).Assembly.Location))
            using (var peReader = new PEReader(stream))
            {
                var reader = peReader.GetMetadataReader();
                var type = reader.TypeDefinitions.Select(reader.GetTypeDefinition)
                    .Single(definition => reader.GetString(definition.Name) == editorName);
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
