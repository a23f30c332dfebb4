/*
 * Fills the toolbox page with controls from global assembly cache assemblies. Each batch the
 * control browser yields is handed to AddControls, and the cancellation token goes to the browser.
 */
using System.Collections.Generic;
using System.Threading;
using Peldevio.ApplicationFramework.Tools.Toolbox.Model;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.ViewModel
{
	public class InstalledControlsViewModel : ControlsViewModel
	{
		public InstalledControlsViewModel(string title,
			List<System.Type> selectedControlTypes, IControlBrowser controlBrowser) 
			: base(title, selectedControlTypes, controlBrowser)
		{
		}

		protected override void InitializeControls(CancellationToken cancellationToken)
		{
			foreach (var assemblyTypes in m_ControlBrowser.GetControlsInGAC(cancellationToken))
			{
				AddControls(assemblyTypes);
			}
		}
	}
}
