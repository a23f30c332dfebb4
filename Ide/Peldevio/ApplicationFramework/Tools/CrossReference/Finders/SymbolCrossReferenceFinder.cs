/*
 * Records which symbols a WPF element uses, together with each symbol's width, height and
 * animation flag. The IDE symbol service is asked for the symbols found in the element. One
 * SymbolCrossReferenceItem is stored per result, under the element's full name, with an empty
 * property name.
 */
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.CrossReference;
using Core.Api.Service;
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
	public class SymbolCrossReferenceFinder : CrossReferenceFinder
	{
		public SymbolCrossReferenceFinder() : base(CrossReferenceTypes.Symbols.ToString()) {}

		public override void FindReferences<TTarget, TSource>(
			ICrossReferenceContainerSignature storageContainer,
			object target,
			Action<TTarget, string, TSource> actionToPerform)
		{
			var element = target as FrameworkElement;
			if (element == null)
			{
				return;
			}

			// The symbol service is fetched from the container on every call rather than held
			// lazily. The full name is computed once and shared by all items.
			var symbolSizeInfos = ServiceContainerCF.GetService<ISymbolServiceIde>().FindSymbolsUsed(element);
			var fullName = ElementHelper.GetFullName(element);
			foreach (var symbolSize in symbolSizeInfos)
			{
				var symbolItem = new SymbolCrossReferenceItem(
					fullName,
					string.Empty,
					symbolSize.Name,
					symbolSize.Size.Width,
					symbolSize.Size.Height,
					symbolSize.IsAnimated);

				storageContainer.AddReference(symbolItem);
			}
		}
	}
}
