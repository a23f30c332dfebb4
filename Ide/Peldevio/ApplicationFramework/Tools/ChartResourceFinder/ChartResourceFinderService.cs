/*
 * Loads a chart's XAML ResourceDictionary from an embedded resource in ChartSilverlight.dll, in
 * the application's base directory. The resource name is "ChartSilverlight.Charts." followed by
 * the chart name. Any failure is rethrown as a single exception that names the resource and the
 * assembly and keeps the original as its inner exception.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.Xml;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ChartResourceFinder
{
    public class ChartResourceFinderService : IChartResourceFinderService
    {
        ResourceDictionary IChartResourceFinderService.GetChartResources(string chartName)
        {
            var asm = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "ChartSilverlight.dll");
            return GetGroupResource(asm, "ChartSilverlight.Charts." + chartName);
        }

        private static ResourceDictionary GetGroupResource(Assembly asm, string resourceName)
        {
            try
            {
                using (var resourceStream = asm.GetManifestResourceStream(resourceName))
                {
                    // GetManifestResourceStream returns null for an unknown name. Throwing here
                    // sends that case through the same wrapping catch as the other failures.
                    if (resourceStream == null) throw new Exception("failed to find the resource");

                    var xmlReader = XmlReader.Create(resourceStream);
                    return (ResourceDictionary)XamlReader.Load(xmlReader);

                }
            }
            catch (Exception ex)
            {
                throw new Exception(
                   string.Format("Could not load group resouces from assembly:{1} using resource name: '{0}'. Inner exception is '{2}'", resourceName, asm.GetName(), ex.Message),
                   ex);
            }
        }
    }
}
