/*
 * Builds the list of an object's events that can be offered as actions, keyed by event name and
 * valued by a translated display name. For each event found through TypeDescriptor,
 * GetEventDisplayName drops events that are not browsable, asks the lazily resolved event mapper
 * service for a mapped key and translates that key for the object's type. An empty display name
 * leaves the event out of the list. Objects carrying NoActionAttribute get an empty list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Collections.Concurrent;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
namespace Peldevio.ApplicationFramework.Common.Actions
{
	public class ActionEventsHelper
	{
		private static IEventMapperService eventMapperService = null;

		/// <summary>
		/// The service is resolved on first use and cached in the static field; while the lookup
		/// returns null, each access tries again.
		/// </summary>
		private static IEventMapperService EventMapperService => eventMapperService ?? (eventMapperService = ServiceContainerCF.GetServiceSafe<IEventMapperService>());

		public static SortedDictionary<string, string> GetActionEvents(object actionObject)
		{
			SortedDictionary<string, string> sortedDictionary = new SortedDictionary<string, string>();
			if (actionObject == null || HasNoActionAttribute(actionObject))
			{
				return sortedDictionary;
			}
			foreach (EventDescriptor eventDescriptor in TypeDescriptor.GetEvents(actionObject))
			{
				string eventDisplayName = GetEventDisplayName(actionObject, eventDescriptor);
				if (!string.IsNullOrEmpty(eventDisplayName))
				{
					// Entries are ordered by event name using the default string comparer, and Add
					// throws if a key is already present.
					sortedDictionary.Add(eventDescriptor.Name, eventDisplayName);
				}
			}
			return sortedDictionary;
		}

		public static string GetEventDisplayName(object actionObject, string eventName)
		{
			// An unknown name gives a null descriptor, which the overload below turns into an
			// empty string.
			EventDescriptor eventDescriptor = TypeDescriptor.GetEvents(actionObject)[eventName];
			return GetEventDisplayName(actionObject, eventDescriptor);
		}

		public static string GetEventDisplayName(object actionObject, EventDescriptor eventDescriptor)
		{
			if (eventDescriptor == null || !eventDescriptor.IsBrowsable)
			{
				return string.Empty;
			}
			Type type = actionObject.GetType();
			string mappedEvent = EventMapperService.GetMappedEvent(type, eventDescriptor);
			if (string.IsNullOrEmpty(mappedEvent))
			{
				return string.Empty;
			}
			return OptimizedResourceLocator.LookupTranslation(type, mappedEvent);
		}

		public static string GetDefaultEvent(object actionObject)
		{
			// Returns an empty string when no DefaultEventAttribute is found, and otherwise its
			// Name as declared.
			DefaultEventAttribute defaultEventAttribute = TypeDescriptor.GetAttributes(actionObject)[typeof(DefaultEventAttribute)] as DefaultEventAttribute;
			if (defaultEventAttribute == null)
			{
				return string.Empty;
			}
			return defaultEventAttribute.Name;
		}

		public static bool IsValidActionEvent(object actionObject, string eventName)
		{
			// Rebuilds the whole event list on each call, so it also rejects events that are not
			// browsable, have no mapping, or belong to an object with NoActionAttribute.
			return GetActionEvents(actionObject).ContainsKey(eventName);
		}

		private static bool HasNoActionAttribute(object actionObject)
		{
			return TypeDescriptor.GetAttributes(actionObject)[typeof(NoActionAttribute)] is NoActionAttribute;
		}
	}
}
