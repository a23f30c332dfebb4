namespace Core.Api.Feature {
  using System;


  /// <summary>
  /// Marks a runtime feature as a "branded" feature, meaning that it should not be visible in Developer.
  /// </summary>
  /// <remarks>
  /// The main use of this attribute is for distributors to be able to brand their customized features differently than the standard features.
  /// </remarks>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class BrandedFeatureAttribute : Attribute {
    /// <summary>
    /// Null when the parameterless constructor is used.
    /// </summary>
    private readonly string m_Brand;
    public string Brand { get { return m_Brand; } }

    public BrandedFeatureAttribute(string brand) {
      m_Brand = brand;
    }

    public BrandedFeatureAttribute() {
      
    }
  }
}
