using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Xunit;

namespace Tests.IdeProject
{
    // After an import the project manager runs its post-import actions on each imported document:
    // in the order they were added, each only when it accepts the document at the moment it runs.
    public class PostImportActionsCommandTests
    {
        [Fact]
        public void ActionsRunInOrderAndEachIsAskedJustBeforeItRuns()
        {
            var log = new List<string>();
            var document = new List<string>();
            var first = new Action("first", log, d => true, d => d.Add("marked"));
            var skipped = new Action("skipped", log, d => false, d => { });
            var last = new Action("last", log, d => d.Contains("marked"), d => { });

            var command = new PostImportActionsCommand(new IActionCommand[] { first, skipped });
            command.AddAction(last);
            command.ExecuteActions(document);

            Assert.Equal(new[] { "first", "last" }, log);
        }

        private sealed class Action : IActionCommand
        {
            private readonly string name;
            private readonly List<string> log;
            private readonly System.Func<List<string>, bool> accepts;
            private readonly System.Action<List<string>> run;

            public Action(string name, List<string> log, System.Func<List<string>, bool> accepts, System.Action<List<string>> run)
            {
                this.name = name;
                this.log = log;
                this.accepts = accepts;
                this.run = run;
            }

            public bool CanExecute(object o) => accepts((List<string>)o);

            public void Exectute(object o)
            {
                log.Add(name);
                run((List<string>)o);
            }
        }
    }
}
