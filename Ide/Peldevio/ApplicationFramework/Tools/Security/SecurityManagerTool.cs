using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Blink;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Screen;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Keyboard;

namespace Peldevio.ApplicationFramework.Tools.Security
{
	/// <summary>
	/// Security manager tool.
	/// </summary>
	public class SecurityManagerTool : SecurityManagerToolCF
	{
		/// <summary>
		/// The security service.
		/// </summary>
		private readonly ILazy<ISecurityServiceCF> m_securityService;

		/// <summary>
		/// The global refernce service.
		/// </summary>
		private readonly ILazy<IGlobalReferenceService> m_globalRefernceService;

		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityManagerTool" /> class.
		/// </summary>
		public SecurityManagerTool()
		{
			// Both services are resolved lazily, so they are first looked up on use rather than at
			// construction.
			m_securityService = ServiceContainerCF.GetServiceLazy<ISecurityServiceCF>();
			m_globalRefernceService = ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>();
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			// A fixed name identifies this tool instance and is set after the base initialisation.
			Name = "LazyInitSingleton_E3DB481A4D734CA389DCF8F657DCBCFA";
		}

		/// <summary>
		/// Gets the main window.
		/// </summary>
		private Window MainWindow
		{
			get
			{
				IScreenManager screenManager = GetService<IScreenManager>();
				if (screenManager != null && (screenManager.MainScreen as Window) != null)
				{
					return screenManager.MainScreen as Window;
				}

				return null;
			}
		}

		/// <summary>
		/// Query whether the user or user group specified by its security groups is granted access to the secure object
		/// </summary>
		/// <param name="secureObject">Object for which the access must be determined (could be a ScreenWindow object or an FrameworkElement object - in case of an FrameworkElement, the SecurityGroups attached property will be evaluated)</param>
		/// <param name="rootObject">the root object for which the security groups must validated (could be usually a ScreenWindow object). 
		/// The tool may use the rootObject in order to determine the current screen. This can be used in case of specific validation tasks. The tool might try to use the current screen, if the root object is not set or null.</param>
		/// <returns>
		/// true if the secure object is accessible by the user or user group specified by the security groups
		/// </returns>
		protected override bool IsAccessGranted(object secureObject, object rootObject)
		{
			IScreen screen = secureObject as IScreen;
			if (screen != null)
			{
				// Screens are checked against their own SecurityGroups property; other framework
				// elements use the attached SecurityGroupsRequired property, and any other object
				// is left to the base class.
				return IsAccessGranted(screen.SecurityGroups);
			}

			SecurityGroups securityGroups = SecurityGroups.None;
			FrameworkElement frameworkElement = secureObject as FrameworkElement;
			if (frameworkElement == null)
			{
				return base.IsAccessGranted(secureObject, rootObject);
			}

			securityGroups = SecurityProperties.GetSecurityGroupsRequired(frameworkElement);
			return IsAccessGranted(securityGroups);
		}

		/// <summary>
		/// Updates the visibility of all controls to comply with current security settings (shortcut for SecurityManager.UpdateVisibility(this) )
		/// </summary>
		/// <remarks>
		/// This method will be called if the security settings changes on any time. You may call this function if you implement your own login logout functionality.
		/// The update applies only to those elements which are below the currently visible screen (no matter if a dialog is active or not).
		/// </remarks>
		protected override void UpdateVisibilityWithInvoke()
		{
			// Without a main window there is no dispatcher to run on, so the update is skipped
			// entirely.
			if (MainWindow != null)
			{
				SecurityManagerToolCF.UpdateVisibilityDelegate method = UpdateVisibilityOnDispatcher;
				// The walk touches dependency objects and must run on the main window's thread;
				// calls from other threads are marshalled synchronously at ApplicationIdle
				// priority, so the caller blocks until the update has run.
				if (!MainWindow.Dispatcher.CheckAccess())
				{
					MainWindow.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, method);
				}
				else
				{
					UpdateVisibility();
				}
			}
		}

		/// <summary>
		/// Updates the visibility of all controls to comply with current security settings (shortcut for SecurityManager.UpdateVisibility(this) )
		/// </summary>
		/// <remarks>
		/// This method will be called if the security settings changes on any time. You may call this function if you implement your own login logout functionality.
		/// The update applies only to those elements which are below the currently visible screen (no matter if a dialog is active or not). 
		/// This method must be executed within the UI thread!
		/// </remarks>
		protected override void UpdateVisibility()
		{
			// Every screen window registered with the global reference service is walked, not only
			// the one currently shown.
			ScreenWindow[] screens = m_globalRefernceService.Value.GetObjects<ScreenWindow>(true);
			for (int i = 0; i < screens.Length; i++)
			{
				ScreenWindow screenWindow = screens[i];
				UpdateVisibility(screenWindow.Content);
			}

			// The base update runs after the screens have been walked.
			base.UpdateVisibility();
		}

		/// <summary>
		/// Updates the visibility of the given object's children to comply with current security settings (shortcut for SecurityManager.UpdateVisibilityOnly(currentObject) )
		/// </summary>
		/// <param name="rootObject">the root object</param>
		/// <remarks>
		/// This method will be called if the security settings changes on any time. You may call this function if you implement your own login logout functionality.
		/// </remarks>
		protected override void UpdateVisibility(object rootObject)
		{
			if (!(rootObject is DependencyObject parent))
			{
				return;
			}

			// The child count is re-read on every pass, so children added or removed while
			// recursing change how far the loop runs.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				if (!(VisualTreeHelper.GetChild(parent, i) is FrameworkElement frameworkElement))
				{
					continue;
				}

				SecurityGroups securityGroupsRequired = SecurityProperties.GetSecurityGroupsRequired(frameworkElement);
				// An element that requires no security groups is left as it is, but its children
				// are still walked because they may carry their own requirements.
				if (securityGroupsRequired == SecurityGroups.None)
				{
					UpdateVisibility(frameworkElement);
					continue;
				}

				bool focusable = true;
				VisibilityModes visibilityModes = SecurityProperties.GetVisibilityOnAccessDenied(frameworkElement);
				// An element's own setting wins; Undefined falls back to the manager-wide default
				// so that every secured element ends up with a concrete mode.
				if (visibilityModes == VisibilityModes.Unspecified)
				{
					// can occur if the visibility on access denied is undefined in the element itself - in that case default will be taken
					visibilityModes = SecurityManager.VisibilityOnAccessDenied;
				}

				if (!IsAccessGranted(securityGroupsRequired))
				{
					focusable = false;
				}

				// All three modes re-evaluate visibility and enabled state through the blink and
				// enabled properties rather than setting Visibility or IsEnabled here; only the
				// Disabled mode also changes Focusable. An unrecognised mode leaves the element
				// untouched apart from the recursion below.
				switch (visibilityModes)
				{
					case VisibilityModes.Invisible:
						BlinkProperties.ReevaluateVisibility(frameworkElement);
						EnabledProperties.ReevaluateEnabled(frameworkElement);
						break;
					case VisibilityModes.Collapsed:
						BlinkProperties.ReevaluateVisibility(frameworkElement);
						EnabledProperties.ReevaluateEnabled(frameworkElement);
						break;
					case VisibilityModes.Disable:
						BlinkProperties.ReevaluateVisibility(frameworkElement);
						EnabledProperties.ReevaluateEnabled(frameworkElement);
						// Focusable is restored to true when access is granted again, so a later
						// login makes a disabled element focusable once more.
						frameworkElement.Focusable = focusable;
						break;    
				}

				// Secured elements are also descended into, so nested requirements are applied
				// even below an element that was denied.
				UpdateVisibility(frameworkElement);
			}

			base.UpdateVisibility(rootObject);
		}

		/// <summary>
		/// Returns the visibility mode of a given object (shortcut for SecurityManager.GetVisibilityMode(currentObject) )
		/// </summary>
		/// <param name="currentObject">the given object</param>
		/// <returns>
		/// The VisibilityMode
		/// </returns>
		protected override VisibilityModes GetVisibilityMode(object currentObject)
		{
			FrameworkElement frameworkElement = currentObject as FrameworkElement;
			if (frameworkElement == null)
			{
				return VisibilityModes.Unspecified;
			}

			GetVisibilityModeWithCheck(frameworkElement, out var mode);
			return mode;
		}

		private bool GetVisibilityModeWithCheck(FrameworkElement element, out VisibilityModes mode)
		{
			SecurityGroups securityGroupsRequired = SecurityProperties.GetSecurityGroupsRequired(element);
			// Returns true only when the element is secured and access is denied; in every other
			// case the mode is Undefined, so Undefined from GetVisibilityMode means "no
			// restriction applies".
			if (securityGroupsRequired == SecurityGroups.None)
			{
				mode = VisibilityModes.Unspecified;
				return false;
			}

			if (!IsAccessGranted(securityGroupsRequired))
			{
				mode = SecurityProperties.GetVisibilityOnAccessDenied(element);
				if (mode == VisibilityModes.Unspecified)
				{
					// can occur if the visibility on access denied is undefined in the element itself - in that case default will be taken
					mode = SecurityManager.VisibilityOnAccessDenied;
				}
				return true;
			}

			mode = VisibilityModes.Unspecified;
			return false;
		}

		/// <summary>
		/// Shows the login dialog (prompts the user to a valid username and password)
		/// </summary>
		/// <param name="showLoginSucceededDialog">if set to true, a login succeeded dialog will be shown after user authentication</param>
		/// <param name="showLoginFailedDialog">if set to true, a login failed dialog will be shown if user authentication failed</param>
		/// <returns>true, if the login succeeded</returns>
		protected override bool ShowLoginDialog(bool showLoginSucceededDialog, bool showLoginFailedDialog)
		{
			return ShowLoginDialog(new LoginParams
			{
				ShowLoginSucceededDialog = showLoginSucceededDialog,
				ShowLoginFailedDialog = showLoginFailedDialog
			});
		}

		/// <summary>
		/// Shows the login dialog (prompts the user to a valid username and password)
		/// </summary>
		/// <param name="loginParams">Flags for which dialogs will be shown after login process</param>
		/// <returns>
		/// true, if the login succeeded
		/// </returns>
		protected override bool ShowLoginDialog(ILoginParams loginParams)
		{
			LoginDialog loginDialog = new LoginDialog(loginParams);
			loginDialog.MakeActiveWindowOwner();
			// Only users flagged as visible are offered by name; the dialog still accepts whatever
			// user name is typed.
			loginDialog.UserNames = m_securityService.Value.VisibleUsers.Select((ISecurityUser x) => x.Username).ToList();
			((Dialog)loginDialog).OkPressed += LoginDialogOnOkPressed;
			((Window)loginDialog).Closing += LoginDialogOnClosing;
			// Handlers are attached only for the lifetime of this modal call and removed
			// afterwards, so a dialog instance never keeps this tool subscribed.
			bool? result = ((Window)loginDialog).ShowDialog();
			((Dialog)loginDialog).OkPressed -= LoginDialogOnOkPressed;
			((Window)loginDialog).Closing -= LoginDialogOnClosing;
			// A null result (dialog closed without OK) counts as a failed login.
			return result == true;
		}

		/// <summary>
		/// Handles the OkPressed event of the LoginDialog control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
		private void LoginDialogOnOkPressed(object sender, CancelEventArgs e)
		{
			LoginDialog loginDialog = (LoginDialog)sender;
			// On a successful login the OK is allowed to proceed and the dialog closes.
			if (m_securityService.Value.LoginUser(loginDialog.UserName, loginDialog.Password, loginDialog.ShowLoginSucceededDialog, loginDialog.ShowLoginFailedDialog))
			{
				return;
			}

			loginDialog.ShowKeyboard();
			// On failure the close is cancelled so the user can retry; the on-screen keyboard is
			// reopened for the new entry.
			e.Cancel = true;
		}

		/// <summary>
		/// Login dialog closed event handler.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="CancelEventArgs"/> instance containing the event data.</param>
		private void LoginDialogOnClosing(object sender, CancelEventArgs e)
		{
			LoginDialog loginDialog = (LoginDialog)sender;
			// Closing is always allowed, and the on-screen keyboard is hidden so it does not
			// outlive the dialog.
			e.Cancel = false;
			loginDialog.HideKeyboard();
		}

		/// <summary>
		/// Updates the visibility.
		/// </summary>
		private void UpdateVisibilityOnDispatcher()
		{
			UpdateVisibility();
		}
	}
}
