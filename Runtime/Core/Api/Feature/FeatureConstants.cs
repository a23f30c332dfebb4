/*
 * Names of the feature list file and of the XML elements and attributes that describe each feature
 * in it.
 */
namespace Core.Api.Feature {
  public static class FeatureConstants {
    public const string FileName = "Features.xml";
    public const string FeatureXmlElementName = "Feature";
    public const string FeaturesXmlElementName = "Features";
    public const string FeatureIdXmlAttributeName = "RegistryId";
    public const string FeatureTypeXmlAttributeName = "Type";
    public const string FeatureAssemblyXmlAttributeName = "Assembly";
  }
}
