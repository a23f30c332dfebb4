/*
 * Decides whether an action is a legacy action by looking up its name in a fixed list. For some of
 * these actions it also returns the value of one named parameter. Both lookup tables start empty
 * and are filled on first use. The feature security service is only stored here.
 */
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Actions.Interfaces;
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Action {
	public class LegacyActionService : ILegacyActionService {
		private readonly ILazy<IFeatureSecurityService> featureSecurityService;

		private readonly List<string> legacyActions = new List<string>();

		private readonly Dictionary<string, string> legacyActionParameterInfos = new Dictionary<string, string>();

		public LegacyActionService(ILazy<IFeatureSecurityService> featureSecurityService) {
			this.featureSecurityService = featureSecurityService;
		}

		private void PopulateLegacyActions() {
			legacyActions.AddRange(new string[9] {
				"Action_CLOSE_OPEN_FORM", "Action_RESET_ALARM_HORN", "Action_LEVEL_SECURITY_CANCEL", "OpenPasswordForm", "Action_REFRESH", "Action_F12", "Action_LOAD_REPORT", "Action_F12", "Action_LOAD_REPORT"
			});
			legacyActions.AddRange(new string[2] {
				"Action_CLOSE_PAGE", "Action_FOCUS"
			});
		}

		private void PopulateActionParameters() {
			legacyActionParameterInfos.Add("Action_LEVEL_SECURITY_CANCEL", "SecurityCancel");
			legacyActionParameterInfos.Add("OpenPasswordForm", "SecurityCancel");
		}

		bool ILegacyActionService.IsLegacyAction(IAction action) {
			// The list is filled on the first call only, because after that it is no longer empty.
			if (!legacyActions.Any()) {
				PopulateLegacyActions();
			}
			return legacyActions.Contains(action.Name);
		}

		string ILegacyActionService.LegacyActionParameterInfoValue(IAction action) {
			if (!legacyActionParameterInfos.Any()) {
				PopulateActionParameters();
			}
			// This cast comes before the name lookup, so ActionMethodInfo must be non-null even
			// for actions that have no mapping.
			var actionParameterInfoList = (ActionParameterInfoList)(object)action.ActionMethodInfo.ActionParameterInfo;
			// Only "Action_LEVEL_SECURITY_CANCEL" and "OpenPasswordForm" have a mapping; any other
			// name, such as "Action_REFRESH", returns null.
			if (!legacyActionParameterInfos.TryGetValue(action.Name, out var actionParameterInfoName)) {
				return null;
			}
			// Matches by the parameter's name.
			IActionParameterInfo actionParameterInfo = actionParameterInfoList.FirstOrDefault((IActionParameterInfo api) => api.ParameterName == actionParameterInfoName);
			if (actionParameterInfo == null) {
				return null;
			}
			// Gives null when the matching parameter has no value.
			return actionParameterInfo.Value?.ToString();
		}
	}
}
