using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand
{
    /// <summary>
    /// This strategy decides whether it is advisable to unload designers
    /// based on how many designers are loaded and the number minimum
    /// and maximum designers specified.
    /// </summary>
    public class CountDesignersUnloadDecisionStrategy : UnloadDecisionStrategyBase
    {
        #region Instance variables

        private readonly int maximumLoadedDesigners;

        #endregion

        #region Instantiation

        /// <summary>
        /// Instantiates a CountDesignersUnloadDecisionStrategy
        /// </summary>
        /// <param name="minimumLoadedDesigners">The minimum amount of designers to keep loaded</param>
        /// <param name="maximumLoadedDesigners">The maximum amount of designers that can be loaded</param>
        public CountDesignersUnloadDecisionStrategy(int minimumLoadedDesigners, int maximumLoadedDesigners)
            : base(minimumLoadedDesigners)
        {
            // The maximum must be strictly greater than the minimum. For example, min 3 and max 3
            // throws, while min 3 and max 4 is allowed.
            if (maximumLoadedDesigners <= minimumLoadedDesigners)
            {
                throw new ArgumentOutOfRangeException(nameof(maximumLoadedDesigners), maximumLoadedDesigners, 
                    string.Format(Common.Util.WCRDiagnosticIdentifiers.SouldBeGreaterThanCheckAtLeast, minimumLoadedDesigners));
            }

            this.maximumLoadedDesigners = maximumLoadedDesigners;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the maximum number of designers to be loaded.
        /// </summary>
        public int MaximumLoadedDesigners
        {
            get
            {
                return maximumLoadedDesigners;
            }
        }
        #endregion

        #region UnloadDecisionStrategyBase
        /// <summary>
        /// Only returns true if more than the maximum allowed number of designers are loaded.
        /// </summary>
        /// <returns></returns>
        protected override bool ShouldUnload()
        {
            // The count check is inclusive. With a maximum of 10, ten loaded designers never
            // trigger an unload, and eleven defer the decision to the base class.
            if (LoadedDesignersList.Count <= MaximumLoadedDesigners)
            {
                return false;
            }
            
            return base.ShouldUnload();
        }

        #endregion
    }
}
