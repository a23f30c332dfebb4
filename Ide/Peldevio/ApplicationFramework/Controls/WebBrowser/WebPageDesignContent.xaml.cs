/*
 * Design-time placeholder control whose constructor loads its XAML layout, and whose static text
 * places the brand service's product name into a localized format string.
 */
namespace Peldevio.ApplicationFramework.Controls.WebBrowser
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Windows;
    using global::System.Windows.Controls;
    using global::System.Windows.Media;
    using Peldevio.ApplicationFramework.Resources.Texts;

    /// <summary>
    /// Interaction logic for WebPageDesignContent.xaml.
    /// </summary>
    internal partial class WebPageDesignContent : UserControl
    {
        public WebPageDesignContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets the text to appear when in the design-time environment.
        /// </summary>
        public static string TheWebBrowserForBrand
        {
            get
            {
                // The brand service is looked up and the string is formatted again on every read;
                // nothing is cached.
                return String.Format(Texts.WebBrowser_TheWebBrowserForBrand, Core.Api.Service.ServiceContainerCF.GetService<Peldevio.ApplicationFramework.Interfaces.IBrandService>().ProductName);
            }
        }
    }
}
