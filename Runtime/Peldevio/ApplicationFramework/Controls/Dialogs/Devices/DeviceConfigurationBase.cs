using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Controls.Runtime;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Controls.Dialogs.Devices
{
	/// <summary>
	/// This base class defines basic methods for all device configuration dialogs
	/// Most of the methods are intented for internal use only
	/// </summary>
	public class DeviceConfigurationBase : FormBase
	{
		#region virtual methods
		
		/// <summary>
		/// Initializes the controls when the device is configured
		/// </summary>
		protected virtual void InitControls()
		{
		}
		/// <summary>
		/// Saves the values of the UI controls into the device configuration object
		/// </summary>
		/// <returns>Returns true if all values entered in the UI are still valid, otherwise returns false</returns>
		protected virtual bool SaveValues()
		{
			return true;
		}
		#endregion

		#region properties
		protected IDeviceManagerServiceCF DeviceManagerService
		{
			get
			{
				// Resolved on every access, so a service registered later is still found; may be
				// null.
				return ServiceContainerCF.GetServiceSafe<IDeviceManagerServiceCF>();
			}
		}
		#endregion
		/// <summary>
		/// Initalizes necessary stuff -> should be called from the constructor of the derived class
		/// </summary>
		protected void SetupAndInitialize()
		{
			SetupWindowSizeAndPosition();
			// InitControls runs after sizing and before hooking the keyboard, so text boxes
			// created there are also connected.
			this.InitControls();
			this.ConnectTextBoxesToOnScreenKeyboard();
		}

		protected virtual void ConnectTextBoxesToOnScreenKeyboard()
		{
			this.Initialize(base.Controls);
		}
		private void Initialize(Control.ControlCollection c)
		{
			// The enumerator is disposed in finally so a loop that exits early or throws still
			// releases it when the collection's enumerator is disposable.
			System.Collections.IEnumerator enumerator = c.GetEnumerator();
			try
			{
				Control control;
				TextBox textBox;
				while (enumerator.MoveNext())
				{
					control = (Control)enumerator.Current;
					textBox = (control as TextBox);
					if (textBox == null)
					{
						Control.ControlCollection controls = control.Controls;
						if (controls == null)
						{
							continue;
						}
						// Recurses into containers such as panels, so text boxes at any nesting
						// depth get the keyboard handlers.
						this.Initialize(controls);
					}
					else
					{
						textBox.LostFocus += this.OnTextBoxesLostFocus;
						textBox.GotFocus += this.OnTextBoxesGotFocus;
					}
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		protected void SaveDevice(IOutputDevice outputDevice)
		{
			// With no device manager service registered the device is silently not saved.
			if (this.DeviceManagerService == null)
			{
				return;
			}
			this.DeviceManagerService.SaveDevices(outputDevice);
		}

		protected void OnSubmitButtonClick(object sender, EventArgs e)
		{
			// The dialog stays open when any entered value is invalid, so the user can correct it.
			if (!this.SaveValues())
			{
				return;
			}
			base.Close();
		}

		protected void OnCancelButtonClick(object sender, EventArgs e)
		{
			base.Close();
		}
	}
}
