using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand;
using Xunit;

namespace Tests.IdeProjectManager
{
    // The load-on-demand service's unload decision: the designer count strategy asks for an unload
    // only once more designers than its maximum are loaded (and more than its minimum), and the
    // combination asks when either of its strategies does, both reading the one list it is given.
    public class LoadOnDemandStrategyTests
    {
        private static List<IDesignerProjectItem> Loaded(int count)
        {
            return Enumerable.Repeat<IDesignerProjectItem>(null, count).ToList();
        }

        [Fact]
        public void TheCountStrategyUnloadsOnlyAboveItsMaximum()
        {
            IUnloadStrategy strategy = new CountDesignersUnloadDecisionStrategy(3, 5);

            strategy.LoadedDesignersList = Loaded(5);
            Assert.False(strategy.ShouldUnload());

            strategy.LoadedDesignersList = Loaded(6);
            Assert.True(strategy.ShouldUnload());
        }

        [Fact]
        public void TheCombinationUnloadsWhenEitherStrategyDoes()
        {
            IUnloadStrategy strategy = new CombinationUnloadStrategy(new CountDesignersUnloadDecisionStrategy(1, 10), new CountDesignersUnloadDecisionStrategy(2, 4));

            strategy.LoadedDesignersList = Loaded(4);
            Assert.False(strategy.ShouldUnload());

            strategy.LoadedDesignersList = Loaded(5);
            Assert.True(strategy.ShouldUnload());
            Assert.Equal(1, strategy.MinimumLoadedDesigners);
        }
    }
}
