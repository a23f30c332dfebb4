using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Api.Application;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.Utilities;
using Core.Engine.Utilities;

namespace Core.Engine.DI.PlatformFactory
{
    /// <summary>
    /// Represents a factory service tool that is capable of creating representations of interfaces in the service assembly on the fly. This tool is
    /// initialized from the factory configuration file and being used by the platform tool.
    /// </summary>
    public class PlatformFactoryToolCF : global::Core.Engine.Utilities.Tool, IPlatformFactoryService, IPlatformFactoryTool
    {
        #region Constant Declarations

        protected const string ConfigurationFileName = "PlatformFactory.xml";
        protected const string FactoryCandidateElementName = "Candidate";
        protected const string FactoryCandidateUsageElementName = "CandidateUsage";
        protected const string ExportTypeAttributeName = "ExportType";
        protected const string InstanceTypeAttributeName = "InstanceType";
        protected const string PlatformAttributeName = "Platform";
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cpu")]
        protected const string CpuArchitectureAttributeName = "CpuArchitecture";
        protected const string ForSimulationAttributeName = "ForSimulation";
        protected const string ExportTypePriorityOrderAttributeName = "ExportTypePriorityOrder";

        #endregion

        #region Fields

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof (PlatformFactoryToolCF));
        private readonly object containerLock;
        private readonly ILazy<ICoreApplication> coreApplication;
        private List<FactoryCandidate> factoryCandidates;
        private bool? isInSimulationMode;
        private PlatformID platform;
        private CpuArchitecture cpuArchitecture;

        #endregion

        #region Constructors

        public PlatformFactoryToolCF()
        {
            this.containerLock = new object();
            this.coreApplication = GetServiceLazy<ICoreApplication>();
            Platform = Environment.OSVersion.Platform;
            CpuArchitecture = ProcessorDetector.GetCpuArchitecture(Platform);
        }

        /// <summary>
        /// Supplies candidates, simulation mode and platform directly, so no file is read.
        /// CpuArchitecture is still detected from the real device platform by this().
        /// </summary>
        internal PlatformFactoryToolCF(ILazy<ICoreApplication> coreApplication, List<FactoryCandidate> factoryCandidates, bool isInSimulationMode, PlatformID platform) : this()
        {
            Core.Utilities.Assertion.Assert.IsNotNull(coreApplication, "The value cannot be null");
            this.factoryCandidates = factoryCandidates;
            this.isInSimulationMode = isInSimulationMode;
            this.platform = platform;
            this.coreApplication = coreApplication;
        }

        #endregion

        #region Properties and Methods

        protected object ContainerLock
        {
            get { return this.containerLock; }
        }

        /// <summary>
        /// Registeres the service(s) provided by this tool.
        /// </summary>
        protected override void RegisterServices()
        {
            this.RegisterService<IPlatformFactoryService>(this);
        }

        /// <summary>
        /// Makes the actual initialization of this tool.
        /// </summary>
        protected override void Init()
        {
            // nothing to do here
        }

        /// <summary>
        /// Runs this tool... makes everything related to the runtime process of this tool (like event setup).
        /// </summary>
        protected override void Run()
        {
            // nothing to do here
        }

        /// <summary>
        /// Stops this tool. If there are any unsaved settings within this service or if there are any assigned event
        /// handlers  they should be cleanup up here.
        /// </summary>
        protected override void Stop()
        {
            // nothing to do here
        }

        protected virtual IList<FactoryCandidate> GetCandidates<T>()
        {
            // Keeps every loaded candidate whose export type is T or derives from it.
            return GetCandidatesByOrder<T>(this.FactoryCandidates.Where(c => typeof (T).IsAssignableFrom(c.ExportType)));
        }

        protected static IList<FactoryCandidate> GetCandidatesByOrder<T>(IEnumerable<FactoryCandidate> candidates)
        {
            // Candidates whose export type equals T exactly come first, since true sorts above
            // false; ties are then broken by higher ExportTypePriorityOrder. Candidates whose
            // export type is only assignable to T follow.
            return candidates.OrderByDescending(c1 => c1.ExportType == typeof(T)).ThenByDescending(c => c.ExportTypePriorityOrder).ToList();
        }

        /// <summary>
        /// Creates and returns an instance of the specified type.
        /// </summary>
        /// <typeparam name="T">The computed type by the service implementation type.</typeparam>
        /// <returns>Representation of an interface from the service assembly.</returns>
        protected T Create<T>() where T : class
        {
            var factoryCandidates = this.GetCandidates<T>();

            var selectedCandidate = this.SelectCandidate(factoryCandidates);
            // No candidate matched, so null is returned.
            if (selectedCandidate == null)
            {
                return default(T);
            }
            // The instance type name did not resolve to a loadable type.
            if (selectedCandidate.InstanceType == null)
            {
                log.ErrorFormat("The instance type for '{0}' could not be loaded!", selectedCandidate.ExportType.FullName);
                return default(T);
            }
            // Requires a public parameterless constructor. The "as" cast yields null if the
            // instance type does not implement T.
            return Activator.CreateInstance(selectedCandidate.InstanceType) as T;
        }

        private IEnumerable<FactoryCandidate> FactoryCandidates
        {
            get
            {
                // Double-checked lazy load under containerLock, so the file is parsed at most
                // once.
                if (this.factoryCandidates == null)
                {
                    lock (this.containerLock)
                    {
                        if (this.factoryCandidates == null)
                        {
                            ForceLoadFactoryCandidates();
                        }
                    }
                }
                
                return this.factoryCandidates;
            }
        }

        private void ForceLoadFactoryCandidates()
        {
            // Created before the file check, so a missing configuration file leaves an empty list
            // and is not retried on every access. The field is set only once the list is filled.
            var factoryCandidates = new List<FactoryCandidate>();

            var filePath = Path.Combine(coreApplication.Value.StartupPath, ConfigurationFileName);
            // With no configuration file, Create returns null for every requested type.
            if (!File.Exists(filePath))
            {
                this.factoryCandidates = factoryCandidates;
                return;
            }

            // Only WinCE maps to WindowsMobile; every other OS is treated as desktop Windows.
            var targetPlatform = Platform == PlatformID.WinCE ? TargetPlatform.WindowsMobile : TargetPlatform.Windows;

            foreach (var candidateElement in XDocument.Load(filePath).Descendants(FactoryCandidateElementName))
            {
                try
                {
                    string instanceType = candidateElement.Attribute(InstanceTypeAttributeName).Value;
                    string exportType = candidateElement.Attribute(ExportTypeAttributeName).Value;
                    // A missing attribute throws NullReferenceException and a non-numeric value
                    // throws FormatException. Both are caught below, so only this candidate is
                    // skipped and logged.
                    int exportTypePriorityOrder = Convert.ToInt32(candidateElement.Attribute(ExportTypePriorityOrderAttributeName).Value, CultureInfo.InvariantCulture);
                    var factoryCandidate = new FactoryCandidate(instanceType, exportType, exportTypePriorityOrder, null);

                    foreach (var candidateUsageElement in candidateElement.Descendants(FactoryCandidateUsageElementName))
                    {
                        var factoryCandidateUsage = new FactoryCandidateUsage();
                        // Enum.Parse throws ArgumentException for unknown names. The catch below
                        // then skips only this candidate and logs it.
                        factoryCandidateUsage.CpuArchitecture = (CpuArchitecture)Enum.Parse(typeof(CpuArchitecture), candidateUsageElement.Attribute(CpuArchitectureAttributeName).Value, ignoreCase: false);
                        factoryCandidateUsage.Platform = (TargetPlatform)Enum.Parse(typeof(TargetPlatform), candidateUsageElement.Attribute(PlatformAttributeName).Value, ignoreCase: false);
                        factoryCandidateUsage.ForSimulation = Boolean.Parse(candidateUsageElement.Attribute(ForSimulationAttributeName).Value);
                        factoryCandidate.AddFactoryCandidateUsage(factoryCandidateUsage);
                    }
                    var factoryCandidateUsages = factoryCandidate.Usages;
                    // Candidates without any usage for the current platform are dropped at load
                    // time.
                    if (factoryCandidateUsages.Any(u => u.Platform == targetPlatform))
                    {
                        // A null ExportType means the type name did not resolve, and such a
                        // candidate is skipped.
                        if (factoryCandidate.ExportType != null)
                        {
                            factoryCandidates.Add(factoryCandidate);
                        }
                    }
                }
                catch (Exception exception) when (exception is ArgumentException || exception is FormatException
                                                  || exception is OverflowException || exception is NullReferenceException)
                {
                    // Logs the offending element on a single line and continues with the next
                    // candidate.
                    log.Error(String.Format(CultureInfo.InvariantCulture, "Could not load factorycandidate '{0}'!", candidateElement.ToString(SaveOptions.DisableFormatting)), exception);
                }
            }

            this.factoryCandidates = factoryCandidates;
        }

        protected virtual FactoryCandidate SelectCandidate(IEnumerable<FactoryCandidate> candidates)
        {
            FactoryCandidate candidate = null;
            // Materialized once, because the sequence is enumerated up to three times below.
            candidates = candidates.ToArray();
            if (IsInSimulationMode)
            {
                // In simulation mode the first candidate with any simulation usage wins, on any
                // platform or architecture. Only when none exists does the platform and
                // architecture search run.
                candidate = candidates.FirstOrDefault(c => c.Usages.Any(u => u.ForSimulation));
            }

            if (candidate == null)
            {
                // This re-sorts by priority alone and so drops the exact-type preference set by
                // GetCandidatesByOrder. The sort is stable, so that order still breaks ties
                // between equal priorities.
                var optimalTypes = candidates.Where(TryOptimizedPlatform).OrderByDescending(c => c.ExportTypePriorityOrder).ToArray();

                candidate = optimalTypes.FirstOrDefault(TryGetSelectCandidateWithCpuArchitectureMatching);

                if (candidate == null)
                {
                    candidate = optimalTypes.FirstOrDefault(TryGetSelectCandidateWithCpuArchitectureContaining);
                }
            }
            return candidate;
        }

        private bool TryOptimizedPlatform(FactoryCandidate factoryCandidate)
        {
            return factoryCandidate.Usages.Any(TryOptimizedPlatform);
        }
        
        private bool TryOptimizedPlatform(FactoryCandidateUsage selectedCandidate)
        {
            // On desktop Windows, usages marked for simulation are excluded here so they are only
            // reachable through the simulation branch. On Windows CE no such exclusion applies.
            // A usage for every platform (All, the usage attribute's default, or None, the IDE factory's wildcard) fits any of them.
            return (Platform == PlatformID.WinCE && selectedCandidate.Platform == TargetPlatform.WindowsMobile) || (Platform == PlatformID.Win32NT && selectedCandidate.Platform == TargetPlatform.Windows && !selectedCandidate.ForSimulation)
                || selectedCandidate.Platform == TargetPlatform.All || selectedCandidate.Platform == TargetPlatform.None;
        }

        private bool TryGetSelectCandidateWithCpuArchitectureMatching(FactoryCandidate factoryCandidate)
        {
            return factoryCandidate.Usages.Any(CpuArchitectureMatching);
        }
        
        private bool CpuArchitectureMatching(FactoryCandidateUsage selectedCandidate)
        {
            // Exact match on the whole architecture value; this is tried before the looser bitwise
            // test in SelectCandidate.
            return selectedCandidate.CpuArchitecture == CpuArchitecture;
        }

        private bool TryGetSelectCandidateWithCpuArchitectureContaining(FactoryCandidate factoryCandidate)
        {
            return factoryCandidate.Usages.Any(CpuArchitectureContaining);
        }

        private bool CpuArchitectureContaining(FactoryCandidateUsage selectedCandidate)
        {
            // Flag test: any shared architecture bit counts, so a usage listing several
            // architectures matches. When both sides are zero this is false.
            return (selectedCandidate.CpuArchitecture & CpuArchitecture) != 0;
        }

        private PlatformID Platform
        {
            get { return this.platform; }
            set { this.platform = value; }
        }

        private CpuArchitecture CpuArchitecture
        {
            get { return this.cpuArchitecture; }
            set { this.cpuArchitecture = value; }
        }

        private bool IsInSimulationMode
        {
            get
            {
                // Queried once on first use and then cached. The internal constructor can preset
                // this value.
                if (isInSimulationMode == null)
                {
                    isInSimulationMode = coreApplication.Value.IsInSimulationMode;
                }
                return isInSimulationMode.Value;
            }
        }

        #endregion

        #region IPlatformFactoryService Members
        [DebuggerStepThrough]
        T IPlatformFactoryService.Create<T>()
        {
            return Create<T>();
        }

        #endregion
    }
}
