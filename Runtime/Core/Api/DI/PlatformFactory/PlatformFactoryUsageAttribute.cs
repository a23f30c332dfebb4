using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Core.Api.Platform;
using Core.Utilities.Assertion;

// ReSharper disable once CheckNamespace
namespace Core.Api.DI.PlatformFactory {
  /// <summary>
  /// Attribute that indicates for which platform a <see cref="PlatformFactory"/> might attribute might be used.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public sealed class PlatformFactoryDesignTimeUsageAttribute : PlatformFactoryUsageAttribute
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public PlatformFactoryDesignTimeUsageAttribute()
      : base(TargetPlatform.Windows, CpuArchitecture.Any) {
      // Design-time use is limited to Windows on any CPU.
      ForDesignTime = true;
    }
  }

  /// <summary>
  /// Attribute that indicates for which platform a <see cref="PlatformFactory"/> might attribute might be used.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public sealed class PlatformFactorySimulationUsageAttribute : PlatformFactoryUsageAttribute {
    /// <summary>
    /// Constructor
    /// </summary>
    public PlatformFactorySimulationUsageAttribute()
      : base(TargetPlatform.Windows, CpuArchitecture.Any) {
      // Simulation use is limited to Windows on any CPU.
      ForSimulation = true;
    }
  }

  /// <summary>
  /// Attribute that indicates for which platform a <see cref="PlatformFactory"/> might attribute might be used.
  /// </summary>
  [SuppressMessage("Microsoft.Performance", "CA1813:AvoidUnsealedAttributes")]
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public class PlatformFactoryUsageAttribute : PeldevioExportAttribute {
    /// <summary>
    /// Constructor: used on any target platform.
    /// </summary>
    public PlatformFactoryUsageAttribute() : this(TargetPlatform.All) {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "cpu")]
    public PlatformFactoryUsageAttribute(TargetPlatform platform, CpuArchitecture cpuArchitecture = CpuArchitecture.Any) : base(null, null) {
      // Exports with no contract name or type; AllowMultiple and IsMultiple let one class list
      // several platforms.
      Platform = platform;
      CpuArchitecture = cpuArchitecture;
      IsMultiple = true;
      ForSimulation = false;
      ForDesignTime = false;
    }

    /// <summary>
    /// The operating system
    /// </summary>
    [DefaultValue(PlatformID.Win32Windows)]
    public TargetPlatform Platform { get; private set; }

    /// <summary>
    /// The CPU
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cpu")]
    [DefaultValue(CpuArchitecture.Any)]
    public CpuArchitecture CpuArchitecture { get; private set; }
    
    protected bool ForSimulation { get; set; }

    protected bool ForDesignTime { get; set; }

    /// <summary>
    /// Keys must be unique in the dictionary, and null metadata fails the assertion.
    /// </summary>
    public override void AddMetadata(IDictionary<string, object> metadata) {
      Assert.IsNotNull(metadata, "The value cannot be null");
      metadata.Add("Platform", Platform);
      metadata.Add("CpuArchitecture", CpuArchitecture);
      metadata.Add("ForSimulation", ForSimulation);
      metadata.Add("ForDesignTime", ForDesignTime);
    }
  }
}
