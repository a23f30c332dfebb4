/*
 * Keeps an ordered list of IRibbonContextProvider instances and answers ribbon queries by asking
 * each provider in turn. Contextual containers from all providers are concatenated in list order,
 * while the default context comes from the last provider that returns a non-empty name, with Home
 * as the fallback. The explicit interface members forward to protected virtual ones so a derived
 * service can change registration or lookup.
 */
namespace Peldevio.ApplicationFramework.Tools.Ribbon
{
    public class RibbonContextProviderService : Interfaces.IRibbonContextProviderService
    {
        private readonly System.Collections.Generic.List<Interfaces.IRibbonContextProvider> _ribbonContextProviders;

        public RibbonContextProviderService()
        {
            _ribbonContextProviders = new System.Collections.Generic.List<Interfaces.IRibbonContextProvider>();
        }

        protected virtual void AddProvider(Interfaces.IRibbonContextProvider ribbonContextProvider)
        {
            // A provider already in the list is ignored, so AddProvider never makes a provider be
            // asked twice.
            if (!_ribbonContextProviders.Contains(ribbonContextProvider))
                _ribbonContextProviders.Add(ribbonContextProvider);
        }

        protected virtual void RemoveProvider(Interfaces.IRibbonContextProvider ribbonContextProvider) => _ribbonContextProviders.Remove(ribbonContextProvider);
        /// <summary>
        /// Puts the provider at the front so it is asked first; unlike AddProvider, it does not
        /// check whether the provider is already listed.
        /// </summary>
        protected virtual void AddFirst(Interfaces.IRibbonContextProvider ribbonContextProvider) => _ribbonContextProviders.Insert(0, ribbonContextProvider);

        protected virtual System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> GetRibbonContextContainers(System.Collections.ICollection collection)
        {
            var ribbonProvider = new System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer>();

            foreach (var contextProvider in _ribbonContextProviders)
            {
                var contextContainers = contextProvider.GetRibbonContextContainers(collection);
                // A provider may return null, which is skipped; the combined result is never null,
                // only possibly empty.
                if (contextContainers != default)
                    ribbonProvider.AddRange(contextContainers);
            }

            return ribbonProvider;
        }

        protected virtual string GetDefaultRibbonContext(object selectedObject)
        {
            var tab = string.Empty;

            foreach (var contextProvider in _ribbonContextProviders)
            {
                var defaultRibbonContext = contextProvider.GetDefaultRibbonContext(selectedObject);
                // Later providers override earlier ones: if the providers answer "", "Design" and
                // "Format" in that order, the result is "Format".
                if (!string.IsNullOrEmpty(defaultRibbonContext))
                {
                    tab = defaultRibbonContext;
                }
            }

            // With no providers, or none giving a non-empty name, the result is Home.
            if (string.IsNullOrEmpty(tab))
                tab = "Home";

            return tab;
        }

        void Interfaces.IRibbonContextProviderService.AddProvider(Interfaces.IRibbonContextProvider a) => AddProvider(a);
        void Interfaces.IRibbonContextProviderService.RemoveProvider(Interfaces.IRibbonContextProvider a) => RemoveProvider(a);
        void Interfaces.IRibbonContextProviderService.AddFirst(Interfaces.IRibbonContextProvider a) => AddFirst(a);
        System.Collections.Generic.List<Peldevio.ApplicationFramework.Interfaces.IRibbonContextContainer> Interfaces.IRibbonContextProviderService.GetRibbonContextContainers(System.Collections.ICollection a) => GetRibbonContextContainers(a);
        string Interfaces.IRibbonContextProviderService.GetDefaultRibbonContext(object a)
            => GetDefaultRibbonContext(a);
    }
}
