using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces
{
  /// <summary>
  /// Makes this class able to be instantiated at runtime, useful to 
  /// know which class can be created per object instance (which inherits or not)
  /// from this class. This instantiation allows for the object's instance 
  /// name to be set.
  /// </summary>
  public interface IInstantiatable
  {
    /// <summary>
    /// Set per instance so several copies of one class can be told apart.
    /// </summary>
    string InstanceName { get; set; }

    /// <summary>
    /// Provides a link to the bound tag for components without direct
    /// a data connection.  Provided information is component specific.
    /// </summary>
    /// <param name="aliasName">alias or data connection name</param>
    /// <returns>bound tag <seealso cref="ITag"/> or null</returns>
    ITagActions GetBoundDataItem(string aliasName);

    /// <summary>
    /// True when the instance may be reused instead of recreated.
    /// </summary>
    bool IsCacheable { get; set; }
  }
}
