using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Core.Api.CrossReference
{
	/// <summary>
	/// An object the cross references are collected from, and where they are stored.
	/// </summary>
	public interface ICrossReferenceItemSource : ICrossReferenceItemSourceSignature
	{
		/// <summary>
		/// Name of the source, used in log messages.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// The objects the finders examine.
		/// </summary>
		IEnumerable GetTargets();

		IEnumerable<T> GetReferences<T>(params string[] categoryNames) where T : class, ICrossReferenceItem;

		void Reinitialize();

		bool IsPersisted();

		/// <summary>
		/// The stored references, or null when there are none.
		/// </summary>
		Stream GetStreamRead();

		Stream GetStreamWrite();
	}
}
