/*
 * Finds tag references inside the scripts of an expression manager's expressions, reusing the
 * script tag finder's TAGS. identifier scan. Every tag found is recorded against the fixed file
 * name Expression.cs with an empty property name. As a result, references from different
 * expressions on the same target look alike in the container.
 */
using System;
using System.Linq;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    internal class TagsInExpressionsCrossReferenceFinder : ScriptTagCrossReferenceFinder
    {
        private const string ExpressionCSharpDesignerFilename = "Expression.cs";
        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            var expManager = target as IExpressionManager;
            if (expManager == null) return;

            foreach (var expression in expManager.Expressions)
            {
                // Duplicates are removed only within one expression. A tag used in two expressions
                // is added twice.
                var allTagNames = GetAllTagNamesFromContent(expression.Script).ToArray();
                for (var i = 0; i < allTagNames.Length; i++)
                {
                    var tagName = allTagNames[i];
                    storageContainer.AddReference(new CrossReferenceItem(ExpressionCSharpDesignerFilename, string.Empty, tagName));
                }
            }
        }
    }
}
