using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand
{
    /// <summary>
    /// Strategy which combines two unload strategies.
    /// If any of the two underlying strategies were to trigger an unload, 
    /// then the unloading is performed.
    /// </summary>
    public class CombinationUnloadStrategy : IUnloadStrategy
    {
        #region Instance variables

        private readonly IUnloadStrategy strategy1;
        private readonly IUnloadStrategy strategy2;

        #endregion

        #region Constructors

        /// <summary>
        ///  Instantiates a CombinationUnloadStrategy
        /// </summary>
        /// <param name="strategy1">A unload strategy.</param>
        /// <param name="strategy2">Another unload strategy.</param>
        public CombinationUnloadStrategy(IUnloadStrategy strategy1, IUnloadStrategy strategy2)
        {
            this.strategy1 = strategy1;
            this.strategy2 = strategy2;
        }

        #endregion

        #region IUnloadStrategy Members

        /// <summary>
        /// <see cref="IUnloadStrategy.MinimumLoadedDesigners"/>
        /// </summary>
        public int MinimumLoadedDesigners
        {
            get
            {
                // Only the first strategy's minimum is reported. The second strategy's minimum
                // does not appear here even if it differs.
                return strategy1.MinimumLoadedDesigners;
            }
        }

        /// <summary>
        /// <see cref="IUnloadStrategy.LoadedDesignersList"/>
        /// </summary>
        public List<IDesignerProjectItem> LoadedDesignersList
        {
            get
            {
                // Reads come only from the first strategy. This stays correct only as long as the
                // list is always assigned through this setter, which gives both strategies the
                // same list.
                return strategy1.LoadedDesignersList;
            }

            set
            {
                // Both strategies receive the same list instance, so they judge the same set of
                // loaded designers.
                strategy1.LoadedDesignersList = value;
                strategy2.LoadedDesignersList = value;
            }
        }

        /// <summary>
        /// <see cref="IUnloadStrategy.ShouldUnload"/>
        /// </summary>
        /// <returns>True if any underlying strategy returns true, false otherwise.</returns>
        public bool ShouldUnload()
        {
            // Make sure both strategies are actually called
            bool strategy1ShouldUnload = strategy1.ShouldUnload();
            // Both strategies are evaluated before combining. With || directly on the calls, the
            // second would be skipped whenever the first returned true, and any state it updates
            // while deciding would fall behind.
            bool strategy2ShouldUnload = strategy2.ShouldUnload();

            return strategy1ShouldUnload || strategy2ShouldUnload;
        }

        #endregion
    }
}
