/*
 * Shows, tracks and removes hot-spot adorners on designer elements, keeping at most one adorner
 * per element in a dictionary keyed by the element. An adorner is created only for elements
 * carrying a HotSpotAttribute. It is then registered, optionally put into edit mode, and added to
 * the element's adorner layer. Hiding disposes it and removes it from the layer, and key presses
 * and edit-mode queries reach only the adorners currently shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.Adorners;
using Core.Component.Api.Design;

namespace Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor.HotSpot
{
	public sealed class HotSpotService : IHotSpotService
	{
		/// <summary>
		/// Holds the layer of the most recently shown element; HideHotSpot removes adorners from
		/// this layer.
		/// </summary>
		private AdornerLayer adornerLayer;
		private readonly IPeldevioDesignerHost peldevioDesignerHost;
		private readonly Dictionary<UIElement, HotSpotAdorner> currentHotSpotList;
		public HotSpotService(IPeldevioDesignerHost designerHost)
		{
			peldevioDesignerHost = designerHost;
			currentHotSpotList = new Dictionary<UIElement, HotSpotAdorner>();
		}
		void IHotSpotService.ShowHotSpot(UIElement adornedElement, bool startInEditMode)
		{
			ShowHotSpot(adornedElement, startInEditMode);
		}
		void IHotSpotService.HideHotSpot(UIElement adornedElement)
		{
			HideHotSpot(adornedElement);
		}
		private void ShowHotSpot(UIElement adornedElement, bool startWithEditing)
		{
			HotSpotAdorner hotSpotAdorner = CreateHotSpotAdorner(adornedElement);
			if (hotSpotAdorner == null)
			{
				return;
			}
			// Dictionary.Add throws if the element already has a hot spot, so showing the same
			// element again needs a hide in between.
			currentHotSpotList.Add(adornedElement, hotSpotAdorner);
			if (startWithEditing)
			{
				hotSpotAdorner.BeginEditing(true);
			}
			adornerLayer = AdornerLayer.GetAdornerLayer(adornedElement);
			adornerLayer.Add(hotSpotAdorner);
		}
		private void HideHotSpot(UIElement adornedElement)
		{
			if (!currentHotSpotList.TryGetValue(adornedElement, out var value))
			{
				return;
			}
			currentHotSpotList.Remove(adornedElement);
			((IDisposable)value).Dispose();
			adornerLayer.Remove(value);
		}
		/// <summary>
		/// True as soon as any shown adorner reports editing.
		/// </summary>
		private bool IsInEditMode()
		{
			foreach (HotSpotAdorner value in currentHotSpotList.Values)
			{
				if (value.IsEditing)
				{
					return true;
				}
			}
			return false;
		}

		private HotSpotAdorner CreateHotSpotAdorner(UIElement element)
		{
			// Attributes are read through TypeDescriptor, so attributes supplied by a type
			// description provider count as well as declared ones.
			if (!(TypeDescriptor.GetAttributes(element)[typeof(HotSpotAttribute)] is HotSpotAttribute hotSpotAttribute))
			{
				return null;
			}
			if (string.IsNullOrEmpty(hotSpotAttribute.AdornerTypeString))
			{
				return new HotSpotAdorner(element, peldevioDesignerHost);
			}
			// A non-empty type name is resolved with Type.GetType and must name a type with a
			// constructor taking the element and the designer host.
			Type type = Type.GetType(hotSpotAttribute.AdornerTypeString);
			return (HotSpotAdorner)Activator.CreateInstance(type, element, peldevioDesignerHost);
		}
		void IHotSpotService.PreviewKeyDown(UIElement element, KeyEventArgs e)
		{
			PreviewKeyDown(element, e);
		}
		private void PreviewKeyDown(UIElement adornedElement, KeyEventArgs e)
		{
			if (!currentHotSpotList.TryGetValue(adornedElement, out var value))
			{
				return;
			}
			value.DoPreviewKeyDown(adornedElement, e);
		}
		bool IHotSpotService.IsInEditMode => IsInEditMode();
	}
}
