using System;
using System.Diagnostics.CodeAnalysis;

namespace JetBrains.Annotations
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		public LocalizationRequiredAttribute() : this (true) {}

		public LocalizationRequiredAttribute(bool @required)
		{
			Required = @required;
		}

		/// <summary>
		/// Gets a value indicating whether element should be localized.
		/// </summary>
		[UsedImplicitly]
		public bool Required { get; private set; }

		/// <summary>
		/// Indicates whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <param name="obj">The object to compare with the current object. </param>
		public override bool Equals(object obj)
		{ 
			var attribute = obj as LocalizationRequiredAttribute;
			return attribute != null && attribute.Required == Required;
		}

		/// <summary>
		/// Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		/// A hash code for the current <see cref="T:System.Object"/>.
		/// </returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Indicates that the marked method is builds string by format pattern and (optional) arguments.
	/// Parameter, which contains format string, should be given in constructor. The format string
	/// should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		public StringFormatMethodAttribute(string formatParameterName)
		{
			this.FormatParameterName = formatParameterName;
		}

		/// <summary>
		/// Gets format parameter name
		/// </summary>
		[UsedImplicitly]
		public string FormatParameterName { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public sealed class InvokerParameterNameAttribute : Attribute {}

	/// <summary>
	/// Indicates that the passed name is used for property change notification
	/// <code>
	/// [NotifyPropertyChangedInvocator]
	/// protected virtual void NotifyPropertyChangedInvocator(string propertyName) { ... }
	/// </code>
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
		public NotifyPropertyChangedInvocatorAttribute() {}

		public NotifyPropertyChangedInvocatorAttribute(string parameterName)
		{
			this.ParameterName = parameterName;
		}

		/// <summary>
		/// Gets name of parameter, specifying invoked method name.
		/// Note. If this parameter is omitted, passed value will be calling member target (<see cref="System.Reflection.MemberInfo.Name"/>)
		/// </summary>
		[UsedImplicitly]
		public string ParameterName { get; private set; }
	}

	/// <summary>
	/// Indicates method contract in the form of "blah => blah" annotations
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true, Inherited = true)]
	public sealed class ContractAnnotationAttribute : Attribute
	{
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "fdt")]
		public ContractAnnotationAttribute([NotNull] string fdt) : this(fdt, false) {}

		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "fdt")]
		public ContractAnnotationAttribute([NotNull] string fdt, bool forceFullStates)
		{
			FDT = fdt;
			ForceFullStates = forceFullStates;
		}

		/// <summary>
		/// Gets method contract
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "FDT")]
		public string FDT { get; private set; }

		/// <summary>
		/// Gets a value indicating whether look at this rules as statement of the full states or just one of Possible are possible
		/// </summary>
		public bool ForceFullStates { get; private set; }
	}

	[SuppressMessage("Microsoft.Design", "CA1019:DefineAccessorsForAttributeArguments")]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		public BaseTypeRequiredAttribute(Type baseType)
		{
			BaseTypes = new[] { baseType };
		}

		public Type[] BaseTypes { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
	public sealed class InstantHandleAttribute : Attribute {}

	/// <summary>
	/// Indicates that method has no side effects: it doesn't change program data,
	/// meaning that result of method's execution can be cached and used later without
	/// any program behavior.
	/// <para>
	/// Main usage of the attribute is warning suppression on method invocation where
	/// invocation result isn't used. In this case if method is marked as pure-function,
	/// then Code Inspection issue not generated.
	/// </para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public sealed class PureAttribute : Attribute {}

	/// <summary>
	/// Indicates that some method of IEnumerable-interface cannot be called during the execution of 'foreach' loop
	/// which enumerates such collection.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
	public sealed class NoEnumerationAttribute : Attribute {}
}
