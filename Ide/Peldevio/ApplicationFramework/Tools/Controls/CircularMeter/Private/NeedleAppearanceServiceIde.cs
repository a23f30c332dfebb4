namespace Peldevio.ApplicationFramework.Tools.Controls.CircularMeter.Private
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Core.Api.Platform;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Controls.Controls;
    using Peldevio.ApplicationFramework.Interfaces.Controls.CircularMeter;

    /// <summary>
    /// The IDE implementation of the <see cref="INeedleAppearanceServiceIde"/>.
    /// </summary>
    internal class NeedleAppearanceServiceIde : INeedleAppearanceServiceIde
    {
        private readonly Dictionary<TargetPlatform, IList<string>> needleNames;
        private readonly ILazy<ITargetService> targetService;
        private readonly ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureService;

        /// <summary>
        /// Initializes a new instance of the <see cref="NeedleAppearanceServiceIde"/> class.
        /// </summary>
        public NeedleAppearanceServiceIde()
            : this(ServiceContainerCF.GetServiceLazy<ITargetService>(), ServiceContainerCF.GetServiceLazy<Core.Api.Feature.IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NeedleAppearanceServiceIde"/> class.
        /// </summary>
        /// <param name="targetService">The target service.</param>
        /// <param name="featureService">The feature service.</param>
        public NeedleAppearanceServiceIde(ILazy<ITargetService> targetService, ILazy<Core.Api.Feature.IFeatureSecurityServiceIde> featureService)
        {
            this.targetService = targetService;
            this.featureService = featureService;

            this.needleNames = new Dictionary<TargetPlatform, IList<string>>();
            // Every TargetPlatform value gets an empty list up front, so indexing by platform in
            // GetList and RegisterNeedleNames never throws for a defined value; a value with several
            // names is added once.
            Enum.GetValues(typeof(TargetPlatform)).Cast<TargetPlatform>().Distinct().Each(this.Add);
        }        

        #region Helper Methods
        
        private IList<string> GetList()
        {
            // The list follows the current target each time it is read, so changing the target
            // device changes the names returned without re-registering.
            return this.needleNames[this.targetService.Value.CurrentTargetInfo.TerminalDescription.Platform];
        }

        #endregion

        #region INeedleAppearanceServiceIde Member

        bool INeedleAppearanceServiceIde.SupportsMultipleNeedleAppearances
        {
            get
            {
                // With one or zero names there is nothing to choose between; for example, 2
                // registered names give true.
                return this.GetList().Count > 1;
            }
        }

        [DebuggerStepThrough]
        IEnumerable<string> INeedleAppearanceServiceIde.GetAllNeedles()
        {
            // The live list is returned, not a copy, so later registrations appear in earlier
            // results if those results are enumerated again.
            return this.GetList();
        }

        bool INeedleAppearanceServiceIde.NeedleIsConfigurable
        {
            get
            {
                return this.featureService.Value.IsActivated<AnimatedNeedleFeature>();
            }
        }

        void INeedleAppearanceServiceIde.RegisterNeedleNames(IEnumerable<string> names, TargetPlatform platform)
        {
            // Null and empty names are dropped. Names are appended without removing duplicates, so
            // registering the same name twice lists it twice.
            this.needleNames[platform].AddRange(names.Where(s => !string.IsNullOrEmpty(s)));
        }

        #endregion

        #region Helper Methods

        private void Add(TargetPlatform platform)
        {
            this.needleNames.Add(platform, new List<string>());
        }

        #endregion
    }
}
