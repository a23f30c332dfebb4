/*
 * Gives the integrator setup brand tool its display name and a product name chosen by the current
 * mode of iXIntegratorSetupToolIde.Instance, falling back to the base class name.
 */
#pragma warning disable 1591

using Peldevio.ApplicationFramework.Tools.Brand;

namespace Peldevio.ApplicationFramework.CustomerExtensions.IntegratorSetup.Tools
{
	public class IntegratorBrandToolIde : BrandToolIde
	{
	    protected override void Init()
	    {
	        base.Init();
	        Name = StringResolver.GetString(7648);
	    }

	    protected override string ExtendedDetailedProductName
		{
			get 
			{
                string productName;
                // Service tool mode is checked first, so it wins if both modes are set; neither
                // mode uses the default string.
                if (IsInServiceToolMode)
                    productName = StringResolver.GetString(7451);
                else if (IsInTemplateAuthorMode)
					productName = StringResolver.GetString(7457);
                else
					productName = StringResolver.GetString(7631);

                // A null or empty resolved string falls back to the inherited name instead of
                // showing a blank.
                if (string.IsNullOrEmpty(productName))
                    return base.ExtendedDetailedProductName;

                return productName;
            }
		}

        private bool IsInTemplateAuthorMode
        {
            get { return iXIntegratorSetupToolIde.Instance.IsInTemplateAuthorMode; }
        }

        private bool IsInServiceToolMode
        {
            get { return iXIntegratorSetupToolIde.Instance.IsInServiceToolMode; }
        }
	}
}
