using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.DI;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// This flag is used to indicate the CPU architecture. 
    /// </summary>
    [Flags]
    public enum CpuArchitecture
    {
        /// <summary>
        /// Patform is X86
        /// </summary>
        x86 = (1 << 0),
        /// <summary>
        /// Platform is ARM V4I
        /// </summary>
        ArmV4I = (1 << 1),
        /// <summary>
        /// Indicates that any architecture can be used. 
        /// </summary>
        Any = Int32.MaxValue
    };

    /// <summary>
    /// The PlatformFactoryAttribute can be used to explicitly register a factory type. 
    /// </summary>    
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple=true, Inherited=false)]    
    public class PlatformFactoryAttribute : PeldevioExportAttribute
    {
        /// <summary>
        /// The type of the contract as recognized via the PeldevioFrameworkManager
        /// </summary>
        public const string PlatformFactoryContractName = "PlatformFactoryContractName";

        /// <summary>
        /// Gets or sets the type of the factory type being exported.  
        /// </summary>
        public System.Type InstanceType { get; private set; }


        /// <summary>
        /// Creates and instance of the PlatformFactoryAttribute.  
        /// </summary>
        /// <param name="instanceType">The type of the factory type being exported.</param>
        /// <param name="exportType">The type of the exported type.</param>
        public PlatformFactoryAttribute(System.Type instanceType, System.Type exportType)
        : base(PlatformFactoryContractName, exportType)
        {
            // Kept apart from the export type given to the base, so the metadata can carry both
            // the factory type and its contract.
            InstanceType = instanceType;
        }

        /// <summary>
        /// Adds the instance type and the contract type to the metadata.
        /// </summary>
        /// <param name="metadata">Dictionary to be filled</param>
        public override void AddMetadata(System.Collections.Generic.IDictionary<string, object> metadata)
        {
            // Dictionary.Add throws ArgumentException if the key already exists. The dictionary
            // must therefore arrive without these keys.
            metadata.Add("InstanceType", InstanceType);
            // The contract type comes from the base attribute, built from the exportType passed to
            // the constructor.
            metadata.Add("ContractType", ContractType);
        }
    }

    /// <summary>
    /// The PlatformFactoryUsageAttribute can be used to instruct MEF to use a specific factory 
    /// for a given platform.  This attribute is used by Class targets.  
    /// </summary>    
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited=false)]    
    public class PlatformFactoryUsageAttribute : PeldevioExportAttribute
    {
        /// <summary>
        /// Creates an instance of the PlatformFactoryUsageAttribute object. 
        /// </summary>        
        public PlatformFactoryUsageAttribute(TargetEnum platform, CpuArchitecture cpuArchitecture)
            : base(null, null)
        {
            // The base is given no contract name and no type. Only the metadata added below tells
            // these usage attributes apart.
            Platform = platform;
            // With the one-argument constructor this is Any. Any is Int32.MaxValue, so every
            // architecture bit is set.
            CpuArchitecture = cpuArchitecture;
            // AllowMultiple is true, so one class can carry several usages, such as one per
            // platform or CPU.
            IsMultiple = true;
            // Both flags start false for a plain platform usage. The simulation and design-time
            // subclasses switch one on after this constructor has run.
            ForSimulation = false;
            ForDesignTime = false;
        }

        /// <summary>
        /// Creates an instance of the PlatformFactoryUsageAttribute object. 
        /// </summary>        
        public PlatformFactoryUsageAttribute(TargetEnum platform)
            : this(platform, CpuArchitecture.Any)
        {
        }

        /// <summary>
        /// Gets or sets the target platform. 
        /// </summary>
        [DefaultValue(TargetEnum.WindowsCE)]
        public TargetEnum Platform { get; set; }

        /// <summary>
        /// Gets or sets the CPU architecture.
        /// </summary>
        [DefaultValue(CpuArchitecture.Any)]        
        public CpuArchitecture CpuArchitecture { get; set; }

        /// <summary>
        /// Gets or sets whether the runtime will select the PlatformFactory based upon simulation needs. 
        /// </summary>        
        protected bool ForSimulation { get; set; }

        /// <summary>
        /// Gets or sets whether the runtime will select the PlatformFactory based upon the design time environment. 
        /// </summary>        
        protected bool ForDesignTime { get; set; }

        /// <summary>
        /// Adds the metadata defined by this attribute to the return.
        /// </summary>
        /// <param name="metadata">Return for the MEF Resolver.</param>
        public override void AddMetadata(IDictionary<string, object> metadata)
        {
            // These four keys are always added together, so each usage attribute yields the same
            // metadata shape. Add throws if any key is already present.
            metadata.Add("Platform", Platform);
            metadata.Add("CpuArchitecture", CpuArchitecture);
            metadata.Add("ForSimulation", ForSimulation);
            metadata.Add("ForDesignTime", ForDesignTime);
        }
    }

    /// <summary>
    /// The PlatformFactoryDesignTimeUsageAttribute is used to indicate that the DesignTime 
    /// environment is used to drive use of a specific factory method.  
    /// </summary>    
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited=false)]    
    public class PlatformFactoryDesignTimeUsageAttribute : PlatformFactoryUsageAttribute
    {
        /// <summary>
        /// Creates an instance of the PlatformFactoryDesignTimeUsageAttribute object.  
        /// </summary>        
        public PlatformFactoryDesignTimeUsageAttribute()
            : base(TargetEnum.Windows)
        {
            // This must come after the base constructor, which sets the flag back to false.
            // Design-time usage is always Windows with Any CPU.
            ForDesignTime = true;
        }
    }

    /// <summary>
    /// The PlatformFactorySimulationUsageAttribute is used to indicate that the simulation 
    /// environment is used to drive use of a specific factory method.  
    /// </summary>    
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true, Inherited=false)]    
    public class PlatformFactorySimulationUsageAttribute : PlatformFactoryUsageAttribute
    {
        /// <summary>
        /// Creates an instance of the PlatformFactorySimulationUsageAttribute object.  
        /// </summary>        
        public PlatformFactorySimulationUsageAttribute()
            : base(TargetEnum.Windows)
        {
            // This must come after the base constructor, which sets the flag back to false.
            // Simulation usage is always Windows with Any CPU.
            ForSimulation = true;
        }
    }
}
