/*
 * Serialises a sequence of features to an XML file and returns that file's full path. The output
 * folder comes from a lazily resolved path provider, so the provider is first created on the first
 * write. Each feature becomes one element that carries its runtime type's assembly full name and
 * type full name, and all of these elements sit inside a single root element.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Core.Api.Feature;
using Core.Engine.DI.Configuration;
using Core.Utilities;

/// <summary>
/// Writes the activated feature list as an XML file named by FeatureConstants.FileName inside the
/// folder given by the path provider.
/// </summary>
internal sealed class FeatureXmlWriter
{
    private readonly Lazy<IFeatureXmlPathProvider> lazyPathProvider;

    public FeatureXmlWriter(Lazy<IFeatureXmlPathProvider> lazyPathProvider)
    {
        this.lazyPathProvider = lazyPathProvider;
    }

    [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
    public string WriteFeatureXml(IEnumerable<IFeature> features)
    {
        // The folder is resolved outside the try block, so errors from the path provider propagate
        // unwrapped.
        string fileName = Path.Combine(this.lazyPathProvider.Value.Path, FeatureConstants.FileName);
        try
        {
            // Disposing the writer flushes and closes the file before the path is returned.
            using (var writer = System.Xml.XmlWriter.Create(fileName))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement(FeatureConstants.FeaturesXmlElementName);
                foreach (var feature in features)
                {
                    IFeature currentFeature = feature;
                    writer.WriteStartElement(FeatureConstants.FeatureXmlElementName);
                    // The full name includes the version, culture and public key token, not only
                    // the simple assembly name.
                    writer.WriteAttributeString(FeatureConstants.FeatureAssemblyXmlAttributeName, currentFeature.RuntimeFeatureType.Assembly.GetName().FullName);
                    writer.WriteAttributeString(FeatureConstants.FeatureTypeXmlAttributeName, currentFeature.RuntimeFeatureType.FullName);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }
        catch (Exception e)
        {
            // Any failure while creating the file, enumerating the features or writing is rethrown
            // with the original error as the inner exception.
            throw new Exception(Resources.LogMessagesResources.ModuleConfigurationToXmlWriter_FailedThreadShouldTerminate, e);
        }

        return fileName;
    }
}
