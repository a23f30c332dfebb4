/*
 * Supplies a ClassicTrueColor button style: the tool registers one service instance under
 * IClassicTrueColorResourceFinderService, and each GetClassicTrueColorResource call returns a new
 * ResourceDictionary loaded from a XAML file, so callers never share a dictionary.
 */
using System;
using System.Windows;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.ClassicTrueColor
{
    /// <summary>
    /// Resource finder tool.
    /// </summary>
    public class BraroTixClassicTrueColorResourceFinderTool : ToolBase
    {
        /// <inheritdoc />
        protected override void Init()
        {
            base.Init();
            Name = "BraroTix ClassicTrueColor Resources";
        }

        /// <inheritdoc />
        protected override void RegisterServices()
        {
            base.RegisterServices();
            RegisterService<IClassicTrueColorResourceFinderService>(new BraroTixClassicTrueColorResourceFinderService());
        }
    }

    /// <summary>
    /// Resource finder service.
    /// </summary>
    public class BraroTixClassicTrueColorResourceFinderService : IClassicTrueColorResourceFinderService
    {
        /// <summary>
        /// Relative pack URI naming ClassicTrueColorButtonStyle.xaml compiled into the assembly
        /// named Extensions.
        /// </summary>
        internal const string XamlResourceLocation = @"/Extensions;component/BraroTix/ClassicTrueColor/ClassicTrueColorButtonStyle.xaml";
        public object GetClassicTrueColorResource()
        {
            // Setting Source loads the XAML at once, so a wrong path throws here rather than at
            // style lookup.
            return new ResourceDictionary { Source = new Uri(XamlResourceLocation, UriKind.Relative) };
        }
    }
}
