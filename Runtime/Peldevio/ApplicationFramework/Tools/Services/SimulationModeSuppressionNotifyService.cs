/*
 * Reports whether the application runs in simulation mode. When it does, a translated warning is
 * shown before true is returned; otherwise false is returned without any dialog.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Services {
	public class SimulationModeSuppressionNotifyService : ISimulationModeSuppressionNotifyService {
		private readonly IMessageBoxServiceCF _messageBoxService;

		public SimulationModeSuppressionNotifyService(IMessageBoxServiceCF messageBoxService) => _messageBoxService = messageBoxService;

		public bool IsInSimulationMode() {
			if(!PeldevioApplication.IsInvNextSimulationMode)
				return false;

			// The dialog result is discarded, so the box only informs the user and the return
			// value does not depend on the answer.
			_ = _messageBoxService.Show(TextsCF.ThisIsNotValidSimulationMode.GetTranslation(), TextsCF.Warning.GetTranslation());
			return true;
		}
	}
}
