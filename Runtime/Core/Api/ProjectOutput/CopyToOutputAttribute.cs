using System;
using Core.Utilities.Assertion;
using Core.Api.ProjectOutput;
using Core.Api.DI.PlatformFactory;

namespace Core.Api.ProjectOutput {
  /// <summary>
  /// Attribute that specifies that the service provided by this file should be copied to build output folder during build.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class CopyToOutputAttribute : Attribute
  {
    /// <summary>
    /// Set once in the constructor; the fields have no setters.
    /// </summary>
    private string m_FileName;
    private bool m_UseInSimulation;
    private bool m_IncludeInVNext = true;
    private CpuArchitecture m_CpuArchitecture = CpuArchitecture.Any;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fileName"> The name of the file to be copied.</param>
    /// <param name="useInSimulation">Should file be copied to the simulation output directory.</param>
    public CopyToOutputAttribute(string fileName, bool useInSimulation = false) {
      // A null name fails; an empty string passes.
      Assert.IsNotNull(fileName, "The value cannot be null");
      m_FileName = fileName;
      // Defaults to false, so the file is left out of simulation output unless asked for.
      m_UseInSimulation = useInSimulation;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fileName"> The name of the file to be copied.</param>
    /// <param name="useInSimulation">Should file be copied to the simulation output directory.</param>
    /// <param name="includeInVNext">Should file be copied for the VNxt5 brand.</param>
    /// <param name="cpuArchitecture">The processor architectures the file is copied for.</param>
    public CopyToOutputAttribute(string fileName, bool useInSimulation, bool includeInVNext, CpuArchitecture cpuArchitecture = CpuArchitecture.Any)
      : this(fileName, useInSimulation) {
      m_IncludeInVNext = includeInVNext;
      m_CpuArchitecture = cpuArchitecture;
    }

    /// <summary>
    /// The file name to be copied.
    /// </summary>
    public String FileName
    {
      get { return m_FileName; }
    }

    /// <summary>
    /// Should it be copied when using simulation.
    /// </summary>
    public bool UseInSimulation {
      get { return m_UseInSimulation; }
    }

    /// <summary>
    /// Should it be copied for the VNxt5 brand.
    /// </summary>
    public bool IncludeInVNext {
      get { return m_IncludeInVNext; }
    }

    /// <summary>
    /// The processor architectures it is copied for.
    /// </summary>
    public CpuArchitecture CpuArchitecture {
      get { return m_CpuArchitecture; }
    }
  }
} 
