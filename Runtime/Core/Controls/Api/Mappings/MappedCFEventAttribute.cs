/*
 * Repeatable, inherited attribute for classes and events that passes a mapped event name,
 * optionally with an event name and target platforms, to its base attribute.
 */
namespace Core.Controls.Api.Mappings
{
#region

using System;
using Core.Api.Platform;

#endregion

[AttributeUsage (AttributeTargets.Class | AttributeTargets.Event, AllowMultiple = true, Inherited = true)]

public sealed class MappedCFEventAttribute : PeldevioMappedCFEventAttribute
{
	public MappedCFEventAttribute(string mappedEventName)
		: base(mappedEventName)
	{
	}

    public MappedCFEventAttribute(
        string eventName,
        string mappedEventName,
        params TargetPlatform[] supportedTargets)
        : base(eventName, mappedEventName, supportedTargets)
	{
	}

	/// <summary>
	/// Keying TypeId on MappedEventName keeps several instances on one member distinct wherever
	/// attributes are deduplicated by TypeId, as TypeDescriptor does.
	/// </summary>
	public override object TypeId
	{
		get
		{
			return this.MappedEventName;
		}
	}
}

}
