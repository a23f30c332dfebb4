using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace JetBrains.Annotations
{
	/// <summary>
	/// Specify what is considered to be used implicitly when marked
	///             with <see cref="T:JetBrains.Annotations.MeansImplicitUseAttribute" />.
	/// </summary>
	[Flags]
	[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Flags")]
	public enum ImplicitUseKindFlags
	{
		/// <summary>Only entity marked with attribute considered used.</summary>
		Default = 7,
		/// <summary>Indicates implicit access to the target (for methods and types).</summary>
		Access = 1,
		/// <summary>Indicates implicit assignment to the target (for fields and properties).</summary>
		Assign = 2,
		/// <summary>Indicates implicit instantiation of a type with fixed constructor signature. That means any unused constructor parameters will  not be reported as such.</summary>
		InstantiatedWithFixedConstructorSignature = 4,
		/// <summary>Indicates implicit instantiation of a type.</summary>
		InstantiatedNoFixedConstructorSignature = 8
	}
}
