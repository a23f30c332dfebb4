/*
 * Decides whether a document's XAML version calls for conversion by comparing it with the newest
 * version the converters provider reports.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Converters;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
  internal class PeldevioDocumentConversionHelper : IPeldevioDocumentConversionHelper
  {
    private readonly ILazy<IConvertersProvider> convertersProvider;

    public PeldevioDocumentConversionHelper()
      : this(ServiceContainerCF.GetServiceLazy<IConvertersProvider>())
    {
    }

    public PeldevioDocumentConversionHelper(ILazy<IConvertersProvider> convertersProvider)
    {
      this.convertersProvider = convertersProvider;
    }

    public bool IsConversionNeeded(int? currentXamlVersion)
    {
      // A missing version always needs conversion; otherwise only an older one does. With a last
      // version of 5, a current version of 3 gives true, and 5 or 6 gives false.
      return currentXamlVersion == null || convertersProvider.Value.LastApplicationFrameworkVersion > (int)currentXamlVersion;
    }
  }
}
