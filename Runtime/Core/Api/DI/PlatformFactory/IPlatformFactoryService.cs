namespace Core.Api.DI.PlatformFactory {
  /// <summary>
  /// Service that knows how to create an object for a specific platform
  /// </summary>
  public interface IPlatformFactoryService {
    /// <summary>
    /// Create a new instance of type T.
    /// </summary>
    /// <typeparam name="T"> Defined by the CPU, TargetPlatform and PlatformFactoryFeature. The instance class(InstanceType) is created using the class (FeatureType) provided by the first default PlatformFactory class found and will be considered somewhat dynamic class is ForSimulation based</typeparam>
    /// <returns></returns>
    T Create<T>() where T : class;
  }
} 
