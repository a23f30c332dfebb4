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
    }
}
