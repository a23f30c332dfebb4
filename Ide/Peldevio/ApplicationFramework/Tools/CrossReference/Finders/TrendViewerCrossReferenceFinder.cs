/*
 * Records one trend viewer item for each ITrendViewer target. The item holds the viewer's full
 * name, its canvas width as an integer, its time range, the name of the data item bound to the
 * time range, and the data source names of its curves. The binding name comes from the property
 * binder that the lazily resolved factory returns for the viewer.
 */
using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    public class TrendViewerCrossReferenceFinder : CrossReferenceFinder
    {
        /// <summary>
        /// Resolved on first use in GetTimeRange.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> m_PropertyBinderFactory;

        public TrendViewerCrossReferenceFinder() : base(nameof(CrossReferenceTypes.TrendViewer))
        {
            m_PropertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        }

        /// <inheritdoc/>
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            if (!(target is ITrendViewer))
            {
                return;
            }

            ITrendViewer referenceTarget = (ITrendViewer)target;

            List<string> curves = new List<string>();
            // A single curve without a data source ends the method, so the viewer adds no item at
            // all rather than a partial curve list.
            foreach (ICurve curve in referenceTarget.Curves)
            {
                if (curve.DataSource == null)
                {
                    return;
                }
                curves.Add(curve.DataSourceName);
            }

            var targetFullName = ElementHelper.GetFullName(referenceTarget);
            // The canvas width is converted to a whole number for the stored panel width.
            int timeSelectPanelWidth = Convert.ToInt32(referenceTarget.CanvasWidth);
            string timeRangeName = GetTimeRange(referenceTarget);

            var crossReferenceItem = new TrendViewerCrossReferenceItem(targetFullName, timeSelectPanelWidth, referenceTarget.TimeRange, timeRangeName, curves);
            storageContainer.AddReference(crossReferenceItem);
        }

        /// <summary>
        /// Gets the name of the data item that the time range property is bound to.
        /// </summary>
        private string GetTimeRange(ITrendViewer referenceTarget)
        {
            var pBinder = m_PropertyBinderFactory.Value.GetPropertyBinder(referenceTarget) as IPropertyBinderWpf;

            // Returns an empty string rather than null whenever there is no WPF binder or no
            // binding.
            if (pBinder == null)
                return string.Empty;

            // The binder is queried by the dependency property's registered name.
            var propertyName = global::Peldevio.ApplicationFramework.Controls.Trend.TrendViewer.TimeRangeProperty.Name;

            var boundDataItemName = pBinder.GetBoundDataItemName(referenceTarget, propertyName);

            if (boundDataItemName == null)
                return string.Empty;

            return boundDataItemName;
        }
    }
}
