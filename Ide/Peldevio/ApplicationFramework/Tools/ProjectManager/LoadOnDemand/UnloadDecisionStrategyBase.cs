using System;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.LoadOnDemand
{
    /// <summary>
    /// Base class for unload decision strategies
    /// </summary>
    public abstract class UnloadDecisionStrategyBase : IUnloadStrategy
    {
        #region fields
        /// <summary>
        /// Default threshold for loaded designers
        /// </summary>
        public const int DefaultMinimumLoadedDesigners = 3;

        private readonly int minimumLoadedDesigners;
        #endregion

        #region constructors
        /// <summary>
        /// Standard ctor
        /// </summary>
        protected UnloadDecisionStrategyBase()
            : this(DefaultMinimumLoadedDesigners)
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="minimumLoadedDesigners"></param>
        protected UnloadDecisionStrategyBase(int minimumLoadedDesigners)
        {
            // A minimum below 1 would let the last designer be unloaded and is rejected.
            if (minimumLoadedDesigners < 1)
            {
                // Same as the base check: only counts above the minimum qualify.
                throw new ArgumentOutOfRangeException("minimumLoadedDesigners",
                    "Value must be greater than 0.");
            }
            this.minimumLoadedDesigners = minimumLoadedDesigners;
        }
        #endregion

        #region properties
        /// <summary>
        /// Minimum number of designers which must be kept loaded
        /// </summary>
        protected int MinimumLoadedDesigners
        {
            get
            {
                return minimumLoadedDesigners;
            }
        }
        /// <summary>
        /// Loaded designers which can be subject to unloading
        /// </summary>
        protected System.Collections.Generic.List<IDesignerProjectItem> LoadedDesignersList { get; set; }

        #endregion

        #region protected methods

        /// <summary>
        /// Base behavior of unload decision is, to determine, if there are more designers loaded than
        /// the minimal allowed number of designer.
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShouldUnload()
        {
            // Throws if LoadedDesignersList has not been assigned; LoadOnDemandService assigns it
            // in its constructor. Unloading is wanted only while more than the minimum are loaded.
            return LoadedDesignersList.Count > MinimumLoadedDesigners;
        }

        #endregion protected methods

        #region IUnloadStrategy implementation

        int IUnloadStrategy.MinimumLoadedDesigners
        {
            get { return MinimumLoadedDesigners; }
        }

        System.Collections.Generic.List<IDesignerProjectItem> IUnloadStrategy.LoadedDesignersList
        {
            get
            {
                return LoadedDesignersList;
            }

            set
            {
                LoadedDesignersList = value;
            }
        }

        bool IUnloadStrategy.ShouldUnload()
        { 
            return ShouldUnload();
        }

        #endregion
    }
}
