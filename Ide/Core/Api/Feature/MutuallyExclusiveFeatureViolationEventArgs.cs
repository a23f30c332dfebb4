using System;
using System.Diagnostics.CodeAnalysis;

namespace Core.Api.Feature
{
	/// <summary>
	/// Class encapsulating the information of a specific mutually exlusive status.
	/// </summary>
	public class MutuallyExclusiveFeatureViolationEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the features in violation.
		/// </summary>
		/// <value>The features in violation.</value>
		[SuppressMessage("Microsoft.Design", "CA1819:PropertiesShouldNotReturnArrays")]
		public Type[] FeaturesInViolation { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="MutuallyExclusiveFeatureViolationEventArgs"/> class.
		/// </summary>
		/// <param name="featuresInViolation">The features in violation.</param>
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public MutuallyExclusiveFeatureViolationEventArgs(Type[] featuresInViolation)
		{
			// The array is stored as passed in, without copying it, and null is not rejected;
			// handlers see the caller's own array.
			FeaturesInViolation = featuresInViolation;
		}
	}
}
