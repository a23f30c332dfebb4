namespace Core.Engine.DI.PlatformFactory
{
  using System.Diagnostics.CodeAnalysis;
  using Core.Api.DI.PlatformFactory;
  using Core.Api.Platform;

  /// <summary>
  /// Support of factory
  /// </summary>
  public class FactoryCandidateUsage
  {
    /// <summary>
    /// The properties of this class are plain settable values with no validation.
    /// </summary>
    private TargetPlatform platform;
    private CpuArchitecture cpuArchitecture;
    /// <summary>
    /// The two flags are independent, so both may be set on one usage.
    /// </summary>
    private bool forSimulation;
    private bool forDesignTime;

    /// <summary>
    /// Gets or sets the platform.
    /// </summary>
    /// <value>The platform.</value>
    public TargetPlatform Platform
    {
      get
      {
        return this.platform;
      }

      set
      {
        this.platform = value;
      }
    }

    /// <summary>
    /// Gets or sets the cpu architecture.
    /// </summary>
    /// <value>The cpu architecture.</value>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cpu")]
    public CpuArchitecture CpuArchitecture
    {
      get
      {
        return this.cpuArchitecture;
      }

      set
      {
        this.cpuArchitecture = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [for simulation].
    /// </summary>
    /// <value><c>true</c> if [for simulation]; otherwise, <c>false</c>.</value>
    public bool ForSimulation
    {
      get
      {
        return this.forSimulation;
      }

      set
      {
        this.forSimulation = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [for design time].
    /// </summary>
    /// <value><c>true</c> if [for design time]; otherwise, <c>false</c>.</value>
    public bool ForDesignTime
    {
      get
      {
        return this.forDesignTime;
      }

      set
      {
        this.forDesignTime = value;
      }
    }
  }
}
