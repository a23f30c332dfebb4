using System;

namespace Core.Utilities.CoreService
{
	/// <summary>
	/// Exports metadata for the type of Core service
	/// </summary>
	public interface ICoreServiceMetadata
	{
		Type InterfaceType { get; }
	}
}
