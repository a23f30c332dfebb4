/*
 * Hands out one appearance adapter per framework element, creating it on first request and caching
 * it until it is removed or the service is disposed. The static GetAdapter finds the service
 * registered for an element and asks it for the adapter. The explicit interface members forward to
 * protected virtual methods, so subclasses can change creation, caching and the appearance checks.
 * HasAppearance and HasFontAppearance answer by type alone and do not touch the cache.
 */
namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    #region usings
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Shapes;
    using Core.Controls.Api.Designer;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    #endregion

    public partial class AppearanceAdapterService : IAppearanceAdapterService, IDisposable
    {
        #region instance fields
        /// <summary>
        /// Set only after the first Dispose has run, so later calls skip the clearing.
        /// </summary>
        private bool disposed;
        private readonly Dictionary<object, IAppearanceAdapter> appearanceAdapters;
        #endregion

        public AppearanceAdapterService()
        {
            // Adapters are keyed by the element itself. Elements compare by reference, so each
            // element has its own cached adapter even when two hash codes are equal.
            this.appearanceAdapters = new Dictionary<object, IAppearanceAdapter>();
        }

        #region static methods
        /// <summary>
        /// The element must be a FrameworkElement or the cast throws. When no service is found for
        /// it, the result is null rather than a new adapter.
        /// </summary>
        public static IAppearanceAdapter GetAdapter(object element)
        {
            FrameworkElement frameworkElement = (FrameworkElement)element;                                                      
            IAppearanceAdapterService appearanceAdapterService = frameworkElement.GetServiceSafe<IAppearanceAdapterService>(); 
            if (appearanceAdapterService != null)
                return appearanceAdapterService.GetAppearanceAdapter(frameworkElement);
            else
                return null;
        }
        #endregion

        #region protected methods
        protected virtual IAppearanceAdapter GetAppearanceAdapter(object element)
        {
            if (!(element is FrameworkElement))
                return null;

            IAppearanceAdapter appearanceAdapter;
            // A cached adapter is returned as is, so the design-mode choice below is made once per
            // element.
            if (this.appearanceAdapters.TryGetValue(element, out appearanceAdapter))
                return appearanceAdapter;

            // Groups get GroupAppearanceAdapter only in design mode; at run time, or for any other
            // element, AppearanceAdapter is used.
            if (element is Group && PeldevioDesignerProperties.IsInDesignMode)       
            {                                                                    
                appearanceAdapter = new GroupAppearanceAdapter((Group)element);  
            }                                                                    
            else                                                                 
                appearanceAdapter = new AppearanceAdapter((FrameworkElement)element);

            // Add cannot meet a duplicate key here because TryGetValue has just missed.
            this.appearanceAdapters.Add(element, appearanceAdapter);
            return appearanceAdapter;
        }

        protected virtual bool HasAppearance(object obj)
        {            
            // Any one matching type is enough; null matches none of these and yields false.
            if (obj is Shape)
                return true;

            if (obj is IMeter)
                return true;

            if (obj is ITrendViewer)
                return true;

            if (obj is System.Windows.Controls.Control)
                return true;

            return false;
        }

        protected virtual bool HasFontAppearance(object obj)
        {
            if (obj == null)
                return false;

            if (obj is System.Windows.Controls.Control)
                return true;

            // This is a reflection fallback for non-controls; without binding flags GetProperties
            // returns public properties only.
            PropertyInfo[] propertyInfos = obj.GetType().GetProperties();

            for (int i = 0; i < propertyInfos.Length; i++)
            {
                // Types must match exactly, so a property typed System.Windows.Media.FontFamily
                // does not count.
                if (propertyInfos[i].PropertyType == typeof(System.Drawing.FontFamily))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removal uses the same key as the cache, so it drops only the element's own adapter.
        /// </summary>
        protected virtual void RemoveAppearanceAdapter(object element)
        {
            this.appearanceAdapters.Remove(element);
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            // Clearing happens before the flag is raised, so a second Dispose finds disposed true
            // and returns at once.
            Dispose(true);
            this.disposed = true;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing)
                this.appearanceAdapters.Clear();
        }

        void IDisposable.Dispose()
        {
            this.Dispose();
        }
        #endregion

        #region interface IAppearanceAdapterService
        IAppearanceAdapter IAppearanceAdapterService.GetAppearanceAdapter(object element)
        {
            return this.GetAppearanceAdapter(element);
        }
        void IAppearanceAdapterService.RemoveAppearanceAdapter(object element)
        {
            this.RemoveAppearanceAdapter(element);
        }
        bool IAppearanceAdapterService.HasAppearance(object element)
        {
            return this.HasAppearance(element);
        }
        bool IAppearanceAdapterService.HasFontAppearance(object element)
        {
            return this.HasFontAppearance(element);
        }
        #endregion
    }
}
