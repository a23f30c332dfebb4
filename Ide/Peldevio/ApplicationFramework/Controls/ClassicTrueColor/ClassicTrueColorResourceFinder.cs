using Core.Api.Service;
using log4net;
using System;
using System.Windows;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ClassicTrueColor
{
    // Inside the namespace, so the alias is found before the Controls.Resources namespace.
    using Resources = ResourcesCF.Resource;

    /// <summary>
    /// This class return the resource dictionary for the transformation from false to true color painting.
    /// </summary>
    [MarkupExtensionReturnType(typeof(ResourceDictionary))]
    public class ClassicTrueColorResourceFinder : MarkupExtension
    {
        private static readonly ILog Log;

        static ClassicTrueColorResourceFinder()
        {
            Log = LogManager.GetLogger(typeof(ClassicTrueColorResourceFinder));
        }

        #region MarkupExtension implementation

        public override object ProvideValue(IServiceProvider serviceProvider )
        {
            // The service is looked up each time the extension is evaluated.
            IClassicTrueColorResourceFinderService finderService = ServiceContainerCF.GetServiceSafe<IClassicTrueColorResourceFinderService>();
            if (finderService == null)
            {
                Log.Warn(Resources.ResourceManager.GetString("ClassicTrueColorResourceFinder_MissingService"));
                // An empty dictionary, not null, lets the XAML still load, with no classic colour
                // mappings.
                return new ResourceDictionary();
            }

            return finderService.GetClassicTrueColorResource();
        }
        #endregion
    }
}
