namespace Core.Api.Application {
  /// <summary>
  /// Class handling the core information for the current application
  /// </summary>
  public interface ICoreApplication {
    /// <summary>
    /// The startup path for the core application
    /// </summary>
    string StartupPath { get; }

    /// <summary>
    /// If the application is hosted in, e.g. Controller this is the executable name for Controller.
    /// </summary>
    string HostingApplication { get; }
    
    /// <summary>
    /// Gets a value indicating whether the core application is running in simulation mode
    /// </summary>
    bool IsInSimulationMode { get; }

    /// <summary>
    /// Gets the brand name of the application (the IDE's platform factory tool picks its output folders by it)
    /// </summary>
    string BrandName { get; }
  }
} 
