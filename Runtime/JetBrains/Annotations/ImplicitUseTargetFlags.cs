using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;

namespace JetBrains.Annotations
{
	/// <summary>
	/// Specify what is considered to be used implicitly when marked
	///             with <see cref="T:JetBrains.Annotations.MeansImplicitUseAttribute" />.
	/// </summary>
	[System.Flags]
	[SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId="Flags")]
	public enum ImplicitUseTargetFlags
	{
		/// <summary>Only entity marked with attribute considered used.</summary>
		Default = Itself,
		/// <summary>Indicates implicit access to the target from anywhere in code.</summary>
		Itself = (int) ImplicitUseKindFlags.Access,
		/// <summary>Indicates implicit access from code of the marked type to any members.</summary>
		Members = (int) ImplicitUseKindFlags.Assign,
		/// <summary>The entity itself and all its members are considered used.</summary>
		WithMembers = Itself | Members
	}
}
