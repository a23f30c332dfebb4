using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Storage;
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
            var written = IdeScreen.DatabaseActionParameterNamesTests.EditorStringConstants(EditorName);
            Assert.All(actionMethods[0].GetParameters(), parameter => Assert.Contains(parameter.Name, written));
        }
    }
}
