using System;
using System.Linq;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The property sheet's attribute pages on a headless target: a page disabled anywhere in the
    /// type's hierarchy is dropped, a page's feature decides over IsEnabled, and a page without
    /// headless support is left out.
    /// </summary>
    public sealed class AttributePropertyPageProviderTests
    {
        private sealed class PageFeature
        {
        }

        [PropertyPage("System.String", Title = "A")]
        [PropertyPage("System.Int32", Title = "B", EnabledByFeature = typeof(PageFeature))]
        [PropertyPage("System.Object", Title = "C", SupportsHeadless = false)]
        [PropertyPage("System.Guid", Title = "D")]
        private class BaseItem
        {
        }

        [PropertyPage("System.String", Title = "A", IsEnabled = false)]
        private sealed class Item : BaseItem
        {
        }

        [Fact]
        public void OnlyActiveHeadlessPagesAreOffered()
        {
            var features = new ServiceDouble<IFeatureSecurityService>().On("IsActivated", a => false).Service;
            var terminal = new ServiceDouble<ITerminalDescription>().On("get_IsHeadless", a => true).Service;
            var targetInfo = new ServiceDouble<ITargetInfo>().On("get_TerminalDescription", a => terminal).Service;
            var target = new ServiceDouble<ITargetService>().On("get_CurrentTargetInfo", a => targetInfo).Service;
            IPropertyPageProvider provider = new AttributePropertyPageProvider(
                new LazyWrapper<IFeatureSecurityService>(() => features), new LazyWrapper<ITargetService>(() => target));

            var pages = provider.GetTypesOfPropertyPages(new Item());

            Assert.Equal(new[] { typeof(Guid) }, pages.Select(p => p.ControlType).ToArray());
            Assert.Equal("D", pages.Single().Title);
        }
    }
}
