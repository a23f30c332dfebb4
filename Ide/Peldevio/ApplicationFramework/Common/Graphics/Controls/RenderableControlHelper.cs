/*
 * Renders a WPF element to a bitmap while temporarily hiding the template parts that its type
 * lists through NonRenderableTemplatePartAttribute, and applies styles loaded from resources.
 * Render collects those attributes, hides each matching part, captures the bitmap, then restores
 * each hidden part's earlier visibility from the dictionary the hide step returns. The hide and
 * reset calls must run as a pair and in that order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Common.Graphics.Controls
{
	public partial class RenderableControlHelper
	{
		public IDictionary<NonRenderableTemplatePartAttribute, Visibility> SetHiddenOnNonRenderableControls(FrameworkElement frameworkElement, IEnumerable nonRenderableTemplatePartAttributes)
		{
			IDictionary<NonRenderableTemplatePartAttribute, Visibility> dictionary = new Dictionary<NonRenderableTemplatePartAttribute, Visibility>();
			foreach (NonRenderableTemplatePartAttribute nonRenderableTemplatePartAttribute in nonRenderableTemplatePartAttributes)
			{
				// A part the helper cannot find by its name is skipped and never recorded.
				var element = this.TryGetObject<UIElement>(frameworkElement, nonRenderableTemplatePartAttribute.Name);
				if (element == null)
					continue;

				// An element that reports the part should render keeps that part visible.
				if (frameworkElement is IRenderableCondition renderableCondition && renderableCondition.ShouldRender(nonRenderableTemplatePartAttribute.Name))
					continue;

				// Only Visible parts are recorded, so Collapsed or already Hidden parts are left
				// as they are and reset touches only parts this call hid.
				if (element.Visibility != Visibility.Visible)
					continue;

				// Two attributes that compare equal make Add throw.
				dictionary.Add(nonRenderableTemplatePartAttribute, element.Visibility);
				element.Visibility = Visibility.Hidden;
			}

			return dictionary;
		}

		public void ResetVisibilityStateOnNonRenderableControls(FrameworkElement frameworkElement, IDictionary<NonRenderableTemplatePartAttribute, Visibility> originalVisibilityByAttribute)
		{
			// Each part is looked up again by name, so it must still exist in the template at
			// reset time.
			foreach (KeyValuePair<NonRenderableTemplatePartAttribute, Visibility> keyValuePair in originalVisibilityByAttribute)
				this.TryGetObject<UIElement>(frameworkElement, keyValuePair.Key.Name).Visibility = keyValuePair.Value;
		}

		public BitmapSource Render(FrameworkElement frameworkElement)
		{
			NonRenderableTemplatePartAttribute[] attributes = (NonRenderableTemplatePartAttribute[])frameworkElement.GetType().GetCustomAttributes(typeof(NonRenderableTemplatePartAttribute), true);
			IDictionary<NonRenderableTemplatePartAttribute, Visibility> visibilityByAttribute = this.SetHiddenOnNonRenderableControls(frameworkElement, attributes);
			// The capture sits between the hide and reset steps, so hidden parts are left out of
			// the image.
			BitmapSource idleBitmap = new BitmapHelper().CreateBitmapSourceUsingVisualBrush(frameworkElement, frameworkElement.Width, frameworkElement.Height);
			this.ResetVisibilityStateOnNonRenderableControls(frameworkElement, visibilityByAttribute);
			return idleBitmap;
		}

		public bool SetStyle(FrameworkElement frameworkElement, string resourceKey)
		{
			Style style = StyleHelper.LoadStyleFromResource(frameworkElement, resourceKey);
			return this.SetStyleInternal(frameworkElement, style);
		}

		public bool SetDefaultStyle(FrameworkElement frameworkElement, string resourceKey)
		{
			Style style = StyleHelper.LoadStyleFromResourceBasedOnTerminalGroup(frameworkElement, resourceKey);
			return this.SetStyleInternal(frameworkElement, style);
		}


        private bool SetStyleInternal(FrameworkElement frameworkElement, Style style)
        {
            // A style that failed to load leaves the current style in place and returns false.
            if (style == null)
                return false;

			frameworkElement.Style = style;
			return true;
        }
	}
}
