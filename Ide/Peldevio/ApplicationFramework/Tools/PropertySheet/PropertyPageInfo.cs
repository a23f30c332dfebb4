using System;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.PropertySheet;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
	/// <summary>
	/// Provides property page information class.
	/// </summary>
	public class PropertyPageInfo : IPropertyPageInfo, IDisposable
	{
		#region Fields

		private PropertyPage propertyPage;
		private readonly string title;
		private readonly Type controlType;
		private readonly bool isFirstPage;
		private readonly string defaultProperty;
		private readonly bool showApplyButton;

		#endregion // Fields

		#region Constructors

		/// <summary>
		/// Constructor for the PropertyPageInfo class.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="controlType">Type of the control.</param>
		/// <param name="isFirstPage">if set to <c>true</c> [is first page].</param>
		/// <param name="defaultProperty">The default property.</param>
		/// <param name="showApplyButton">Whether apply should be visible on this page.</param>
		public PropertyPageInfo(string title, Type controlType, bool isFirstPage, string defaultProperty,
			bool showApplyButton)
		{
			Assert.IsNotNull(controlType, "PropertyPage type cannot be null");
			this.title = title;
			this.controlType = controlType;
			this.isFirstPage = isFirstPage;
			this.defaultProperty = defaultProperty;
			this.showApplyButton = showApplyButton;
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the title.
		/// </summary>
		/// <value>
		/// The title.
		/// </value>
		public string Title
		{
			get
			{
				return this.title;
			}
		}

		/// <summary>
		/// Gets Type of the control.
		/// </summary>
		/// <value>
		/// The type of the control.
		/// </value>
		public Type ControlType
		{
			get
			{
				return this.controlType;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is first page.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is first page; otherwise, <c>false</c>.
		/// </value>
		public bool IsFirstPage
		{
			get
			{
				return this.isFirstPage;
			}
		}

		/// <summary>
		/// Gets the default property.
		/// </summary>
		/// <value>
		/// The default property.
		/// </value>
		public string DefaultProperty
		{
			get
			{
				return this.defaultProperty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance should show the apply button.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance should show the apply button; otherwise, <c>false</c>.
		/// </value>
		public bool ShowApplyButton
		{
			get
			{
				return this.showApplyButton;
			}
		}

		/// <summary>
		/// Gets the page control.
		/// </summary>
		/// <value>
		/// The control.
		/// </value>
		public PropertyPage Control
		{
			get
			{
				if (this.ControlType == null)
				{
					return null;
				}

				if (this.propertyPage != null)
				{
					return this.propertyPage;
				}

				// Create the next control to select from.
				this.propertyPage = Activator.CreateInstance(ControlType) as PropertyPage;
				return this.propertyPage;
			}
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// Shows the specified instance.
		/// </summary>
		/// <param name="propertyObject">The instance.</param>
		public void Show(object propertyObject)
		{
			// The page is initialised only the first time it is shown. Selecting it again keeps
			// the edits already made, because Show is not called a second time.
			if (this.propertyPage != null)
			{
				return;
			}

			this.Control.Show(propertyObject, this.DefaultProperty);
		}

		/// <summary>
		/// Calls Apply on the underlying properly page if it exists.
		/// </summary>
		public void Apply()
		{
			// The field is copied to a local, so a Dispose that clears the field cannot cause a
			// null dereference between the check and the call.
			var propertyPageCopy = this.propertyPage;
			if (propertyPageCopy == null)
			{
				// A page that was never opened has no control and therefore no changes to apply.
				// The same holds for Cancel.
				return;
			}

			propertyPageCopy.Apply();
		}

		/// <summary>
		/// Calls Cancel on the underlying properly page if it exists.
		/// </summary>
		public void Cancel()
		{
			var propertyPageCopy = this.propertyPage;
			if (propertyPageCopy == null)
			{
				return;
			}

			propertyPageCopy.Cancel();
		}

		/// <summary>
		/// Calls Validate on the underlying properly page if it exists.
		/// </summary>
		public bool Validate()
		{
			// A page that was never opened counts as valid, because its settings were not edited.
			if (this.propertyPage == null)
			{
				return true;
			}

			return this.propertyPage.Validate();
		}

		/// <summary>
		/// Returns a String that represents the current object.
		/// </summary>
		/// <returns>
		/// A String that represents the current object.
		/// </returns>
		public override string ToString()
		{
			// The title is used as the display text wherever the page is shown without
			// DisplayMemberPath.
			return Title;
		}

		#endregion // Methods

		#region IPropertyPageInfo Members

		System.Type IPropertyPageInfo.ControlType
		{
			get { return ControlType; }
		}

		string IPropertyPageInfo.Title
		{
			get { return this.Title; }
		}

		bool IPropertyPageInfo.IsFirstPage
		{
			get { return this.IsFirstPage; }
		}

		string IPropertyPageInfo.DefaultProperty
		{
			get { return this.DefaultProperty; }
		}

		bool IPropertyPageInfo.ShowApplyButton
		{
			get { return ShowApplyButton; }
		}

		#endregion

		void IDisposable.Dispose()
		{
			// Dispose can safely be called twice, or before the page was ever shown. The field is
			// cleared afterwards, so a later Control access would build a new page.
			if (propertyPage == null)
			{
				return;
			}

			propertyPage.Dispose();
			propertyPage = null;
		}
	}
}
