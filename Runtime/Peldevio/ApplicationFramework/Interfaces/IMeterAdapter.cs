/*
 * Event adapter that adds a ValueChanged event to the mouse events.
 */
using Core.Api.DataSource;
using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
	public interface IMeterAdapter : IEventAdapter
	{
		event EventHandler<ValueChangedEventArgs> ValueChanged;
	}
}
