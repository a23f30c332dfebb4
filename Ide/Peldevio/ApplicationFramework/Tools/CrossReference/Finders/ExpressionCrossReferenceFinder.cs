/*
 * Records expression references from a target by trying three converters in order and stopping at
 * the first one that returns true. Framework elements give one item per named expression,
 * expression converters give one ExpressionName item, and global data items give read and write
 * expression items. A framework element always ends the search, even when it has no expressions,
 * so it is never checked by the later two converters.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    internal sealed class ExpressionCrossReferenceFinder : CrossReferenceFinder
    {
        public ExpressionCrossReferenceFinder() : base(nameof(CrossReferenceTypes.TagExpression))
        {}
        
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            if (ExpressionConverter(storageContainer, target))
                return;

            if (ExpressionNameConverter(storageContainer, target))
                return;

            GlobalDataItemConverter(storageContainer, target);
        }

        private bool GlobalDataItemConverter(ICrossReferenceContainerSignature storageContainer, object target)
        {
            var item = target as IGlobalDataItem;
            if (item == null)
                return false;

            // A data item with neither expression adds nothing and returns false.
            if (string.IsNullOrEmpty(item.ReadExpression) && string.IsNullOrEmpty(item.WriteExpression))
                return false;

            // Each non-empty expression gets its own item, labelled ReadExpression or
            // WriteExpression, so a data item adds one or two.
            if (!string.IsNullOrEmpty(item.ReadExpression))
            {
                storageContainer.AddReference(new CrossReferenceItem(item.FullName, "ReadExpression", item.ReadExpression));
            }

            if (!string.IsNullOrEmpty(item.WriteExpression))
            {
                storageContainer.AddReference(new CrossReferenceItem(item.FullName, "WriteExpression", item.WriteExpression));
            }

            return true;
        }

        /// <summary>
        /// Handle cross reference items in form of expressions.
        /// </summary>
        private bool ExpressionConverter(ICrossReferenceContainerSignature storageContainer, object target)
        {
            var item = target as FrameworkElement;
            if (item == null)
                return false;

            var expressionNames = ElementHelper.GetExpressionNames(item);

            if (expressionNames == null || expressionNames.Count == 0)
                return true;

            // Each key becomes the property name and each value the referenced expression, all
            // under the element's full name.
            foreach (var name in expressionNames)
            {
                var parentFullName = ElementHelper.GetFullName(item);
                storageContainer.AddReference(new CrossReferenceItem(parentFullName, name.Key, name.Value));
            }

            return true;
        }

        private bool ExpressionNameConverter(ICrossReferenceContainerSignature storageContainer, object target)
        {
            var expressionConverter = target as IExpressionConverter;

            if (expressionConverter == null)
                return false;

            // An empty name still claims the target, but nothing is added.
            if (string.IsNullOrEmpty(expressionConverter.ExpressionName))
                return true;

            // A component is named by its site name; any other target is named by its ToString
            // text.
            var component = target as IComponent;
            var sourceFullName = component != null ? component.Site.Name : target.ToString();

            storageContainer.AddReference(new CrossReferenceItem(sourceFullName, "ExpressionName", expressionConverter.ExpressionName));

            return true;
        }
    }
}
