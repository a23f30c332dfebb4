using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Action;
using Xunit;

namespace Tests.IdeScreen
{
    /// <summary>
    /// The rules an object's action list is flattened by before it is assigned: a multi action
    /// with one action left (after its trailing "None") stands as that action, an empty one goes.
    /// </summary>
    public sealed class ActionListTests
    {
        [Fact]
        public void Flatten_DropsTrailingNoneAndEmptyGroups()
        {
            var showScreen = new Action("Show Screen");
            var setTag = new Action("Set Tag");
            var group = new MultiAction();
            group.Actions.Add(setTag);
            group.Actions.Add(new Action("None"));
            var emptyGroup = new MultiAction();
            var list = new ActionList { showScreen, group, emptyGroup };

            var flat = list.Flatten();

            Assert.Equal(new[] { "Show Screen", "Set Tag" }, flat.Select(a => a.Name).ToArray());
            Assert.Same(showScreen, flat[0]);
            Assert.Equal(2, group.Actions.Count);
        }

        [Fact]
        public void Replace_RelaysChangesOfTheNewActionOnly()
        {
            // The replaced action once stayed hooked (ItemChanged at -1) and the new one was not hooked.
            var old = new Action("Set Tag");
            var replacement = new Action("Show Screen");
            var list = new ActionList { old };
            list[0] = replacement;
            var changes = new List<string>();
            list.ListChanged += (s, e) => changes.Add(e.ListChangedType + " " + e.NewIndex);

            old.Name = "Old";
            replacement.Name = "New";

            Assert.Equal(new[] { "ItemChanged 0" }, changes.ToArray());
        }
    }
}
