/*
 * Converts a XAML string in place: it is parsed into an XDocument, run through the conversion
 * pipeline, and written back only when the pipeline reports a change.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  public class XamlConversionService
  {
    private static readonly ILog logger = LogManager.GetLogger(typeof(XamlConversionService));
    private readonly ILazy<IConversionPipeline> conversionPipeline;

    public XamlConversionService()
      : this(ServiceContainerCF.GetServiceLazy<IConversionPipeline>())
    {
    }

    internal XamlConversionService(ILazy<IConversionPipeline> conversionPipeline)
    {
      this.conversionPipeline = conversionPipeline;
    }

    public bool ConvertXaml(ref string xaml)
    {
      XDocument doc;

      try
      {
        // On a parse failure the error is logged and rethrown, and the caller's string is left
        // untouched.
        doc = XDocument.Parse(xaml, LoadOptions.PreserveWhitespace);
      }
      catch (Exception ex)
      {
        logger.Error("XAML parsing failed.", ex);
        throw;
      }

      if (conversionPipeline.Value.RunWithXamlContent(doc))
      {
        // XDocument.ToString leaves out any XML declaration the input had.
        xaml = doc.ToString();

        return true;
      }

      return false;
    }
  }
}
