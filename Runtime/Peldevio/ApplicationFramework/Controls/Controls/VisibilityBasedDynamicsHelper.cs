/*
 * Both helpers return true unless a security service is registered and the control's visibility
 * mode matches the helper, Hide or Disable; then the answer is whether access is granted, so false
 * means hide or disable.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
	using System.Windows.Forms;
	using Peldevio.ApplicationFramework.Interfaces;
	using Core.Api.Service;

	public static class VisibilityBasedDynamicsHelper
	{
		public static bool HasHiddenSecurity(object control, object rootObject)
		{
			var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
			if (securityService != null)
			{
				if (securityService.GetVisibilityMode(control) == VisibilityModes.Hide)
				{
					// The last argument is always false here.
					return securityService.IsAccessGranted(control, rootObject, false);
				}
			}

			return true;
		}
		public static bool HasDisabledSecurity(object control, object rootObject)
		{
			var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
			if (securityService != null)
			{
				if (securityService.GetVisibilityMode(control) == VisibilityModes.Disable)
				{
					return securityService.IsAccessGranted(control, rootObject, false);
				}
			}

			return true;
		}
	}
}
