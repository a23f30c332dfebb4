using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Represents a row in a priority list.
	/// </summary>
	public class PriorityRow : IPriorityRow, INotifyPropertyChanged, ICloneable
	{
		/// <summary>
		/// ICloneable.Clone member implementation.
		/// </summary>
		/// <returns>The cloned item.</returns>
		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "Derived classes do not need to implement ICloneable. This class implements ICloneable explicitly. The derived classes can override the Clone method.")]
		protected virtual object Clone()
		{
			// The base returns null, so a row cloned through ICloneable is null unless a derived
			// class overrides this method.
			return null;
		}

		/// <summary>
		/// Occurs after a string property value is changed.
		/// </summary>
		[SuppressMessage(
			"Microsoft.Maintainability",
			"CA1502:AvoidExcessiveComplexity",
			Justification = "Moving the Property name constants to a different class reduces this to an acceptable number.")]
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Notifies all subscribers about changes in the column value.
		/// </summary>
		/// <param name="propertyName">The name of the property that has changed.</param>
		protected void NotifyPropertyChanged(string propertyName)
		{
			// Only raised when at least one handler is attached, so a row with no subscribers does
			// no allocation.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// ICloneable.Clone member implementation.
		/// </summary>
		/// <returns>The cloned item.</returns>
		object ICloneable.Clone()
		{
			// The explicit interface member forwards to the protected virtual method so derived
			// classes can supply the copy.
			return this.Clone();
		}
	}
}
