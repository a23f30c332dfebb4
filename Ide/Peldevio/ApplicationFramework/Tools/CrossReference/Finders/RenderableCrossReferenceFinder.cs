/*
 * Records references from renderable WPF elements to their rendered images, one per visual state.
 * FindReferences filters the target, then lists its state names. An element without states gets
 * one empty name. It builds a reference string per state, using a different format for buttons,
 * and stores each string under the element's full name. The string ends with a member name that
 * depends on the current project's graphics quality mode. That mode is read through the lazily
 * resolved project manager.
 */
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Runtime;
using Core.Api.CrossReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.CodeGenerationUtilities;
using Peldevio.ApplicationFramework.Attributes.CloneStrategy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
	public class RenderableCrossReferenceFinder : CrossReferenceFinder
	{
		/// <summary>
		/// Read only by GetProjectResourceMemberName.
		/// </summary>
		readonly ILazy<IProjectManager> projectManager;

		public RenderableCrossReferenceFinder() : this(ServiceContainerCF.GetServiceLazy<IProjectManager>()) {}

		public RenderableCrossReferenceFinder(ILazy<IProjectManager> projectManager)
			: base(CrossReferenceTypes.Renderables.ToString())
		{
			this.projectManager = projectManager;
		}

		#region ICrossReferenceFinder

		public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
		{
			var frameworkElement = target as FrameworkElement;
			// The attribute check passes false for inherit, so only an attribute declared on the
			// element's own type excludes it.
			if (frameworkElement == null || !(target is IRenderable) || frameworkElement.GetType().IsDefined(typeof(DisablePhotographingAttribute), false))
			{
				return;
			}

			foreach (var referenceString in RetrieveRenderablePropertiesFrom(target)
				.Select(
					p =>
						{
							// The cast gives the argument the static type Button, so overload
							// resolution picks the Button overload. Every other element uses the
							// screen-based format.
							if (frameworkElement is Button)
							{
								return GetReferenceString(frameworkElement as Button, p);
							}

							return GetReferenceString(frameworkElement, p);
						}))
			{
				// The property column is left empty; the whole reference string goes in the target
				// column.
				storageContainer.AddReference(
					new CrossReferenceItem(
						ElementHelper.GetFullName(frameworkElement),
						string.Empty,
						referenceString));
			}
		}

		#endregion

		private string GetProjectResourceMemberName()
		{
			// Returns "__m_GraphicsHQ" in High mode and "__m_GraphicsQuality" in every other mode.
			return projectManager.Value.Project.GraphicsQualityMode == GraphicsQualityMode.High ? "__m_GraphicsHQ" : "__m_GraphicsQuality";
		}

		private string GetReferenceString(FrameworkElement element, string propertyName)
		{
			// Example: an element on screen Main with state On and standard quality gives
			// "Screen.Main%Invalid %Invalid %Invalid <prefixed name>.On.__m_GraphicsQuality".
			// There is no space between the screen name and the first "%Invalid".
			const string format = "Screen.{0}{1} %Invalid %Invalid {2}.{3}";
			return string.Format(
				format,
				ElementHelper.GetScreenName(element),
				"%Invalid",
				GetQualifiedElementName(CodeGenerationHelper.AddFieldPrefix(element.Name), propertyName),
				GetProjectResourceMemberName());
		}

		private string GetReferenceString(Button element, string propertyName)
		{
			// The default symbol name, from the button's visual properties hash and state, comes
			// first. The "%Invalid" text follows it directly, with no space.
			return Peldevio.ApplicationFramework.Controls.Controls.Button.GetDefaultSymbolName(element.VisualPropertiesHashCode, propertyName) + "%Invalid %Invalid %Invalid " + GetProjectResourceMemberName();
		}

		private static IEnumerable<string> RetrieveRenderablePropertiesFrom(object target)
		{
			// Each state name becomes one reference. An empty name stands for an element with no
			// states, so one reference is still produced.
			var stateCollection = target as IRenderableState;
			var stateNames = new List<string>();
			if (stateCollection != null)
			{
				stateNames.AddRange(stateCollection.StateNames);
			}
			else
			{
				stateNames.Add(string.Empty);
			}

			return stateNames;
		}

		private static object GetQualifiedElementName(string elementName, string propertyName)
		{
			// With an empty state name the element name stands alone; otherwise the state is
			// appended after a dot.
			return string.IsNullOrEmpty(propertyName) ? elementName : string.Format("{0}.{1}", elementName, propertyName);
		}
	}
}
