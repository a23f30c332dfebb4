using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu
{
	/// <summary>
	/// Stores basic information about an action supplier.
	/// </summary>
	public class ActionSupplierInfo : IActionSupplierInfo
	{
		/// <summary>
		/// Initializes a new instance of the ActionSupplierInfo class.
		/// </summary>
		/// <param name="actions">The collection of actions this action supplier is supplying.</param>
		/// <param name="targetObject">The object that the actions apply to.</param>
		/// <param name="propertyPath">The path to the property on the target object.</param>
		public ActionSupplierInfo(ActionList actions, object targetObject, string propertyPath = null)
		{
			// Values are stored as given with no null checks; propertyPath stays null when
			// omitted, meaning the actions target the object itself rather than one of its
			// properties.
			this.Actions = actions;
			this.TargetObject = targetObject;
			this.PropertyPath = propertyPath;
		}

		#region Properties

		/// <summary>
		/// The collection of actions this action supplier is supplying.
		/// </summary>
		protected virtual ActionList Actions { get; }

		/// <summary>
		/// The object that the actions apply to.
		/// </summary>
		protected virtual object TargetObject { get; }

		/// <summary>
		/// The path to the property that is the target of the action.
		/// </summary>
		protected virtual string PropertyPath { get; }

		#endregion

		#region IActionSupplierInfo
		/// <summary>
		/// The interface members are implemented explicitly and forward to the protected virtual
		/// properties, so callers see the values only through IActionSupplierInfo, and a subclass
		/// that overrides a property changes what the interface returns.
		/// </summary>
		ActionList IActionSupplierInfo.Actions { get => Actions; }
		object IActionSupplierInfo.TargetObject => TargetObject;
		string IActionSupplierInfo.PropertyPath => PropertyPath;
		#endregion
	}
}
