/*
 * Finds or creates the alarm group on the alarm server that converted alarms are placed in.
 * GetAlarmGroup gets a target name from CustomValidAlarmName and returns the server group with
 * that exact name, or adds a new one. CustomValidAlarmName takes the source name, falling back to
 * "NewAlarm" with a logged warning. It maps that name through the ValidAlarmGroupNames dictionary
 * in ConverterRepository, so every later lookup of the same source name gets the same target name.
 * A source name that fails validation is replaced by a generated name that is unique among the
 * server's current groups.
 */
using System;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;
using System.Collections.Generic;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    /// <summary>
    /// The converter needed for baseconverting an AlarmGroups to a Peldevio Alarm Server.
    /// </summary>
    public class AlarmConverterBase : ConverterBase
    {
        private const string resourceGroupName = "DEFAULT";

        protected IAlarmGroup GetAlarmGroup()
        {
            IAlarmGroup alarmGroup = null;

            // The lookup below compares with ==, so it is exact and case-sensitive, while
            // generated names are checked for uniqueness ignoring case.
            var customAlarmGroupName = CustomValidAlarmName();
            var results = this.AlarmServer.AlarmGroups
                .Where(a => a.Name == customAlarmGroupName);
            alarmGroup = results.FirstOrDefault();

            // Only a newly added group gets its name and "DEFAULT" multi-language resources; an
            // existing group is returned as found.
            if (alarmGroup == null)
            {
                alarmGroup = this.AlarmServer.AlarmGroups.AddNew();
                alarmGroup.Name = customAlarmGroupName;
                SetupMultiLanguageResources(resourceGroupName, AlarmNameConvention.DEFAULT_ALARM_GROUP, alarmGroup);
            }

            return alarmGroup;
        }

		private string CustomValidAlarmName()
		{
			var unModifiedName = GetAlarmGroupName();
			string validNewName = string.Empty;
			// An earlier mapping for this source name is reused without validating it again.
			if (ConverterManager.ConverterRepository.ValidAlarmGroupNames.TryGetValue(unModifiedName, out validNewName))
			{
				return validNewName;
			}
			var nameCreationService = ServiceContainerCF.GetService<INameCreationService>();
			if (nameCreationService.IsValidName(unModifiedName))
			{
				// A valid source name maps to itself.
				ConverterManager.ConverterRepository.ValidAlarmGroupNames.Add(unModifiedName, unModifiedName);
				return unModifiedName;
			}
			// The name is built from ALARM_GROUP_NAME and kept unique against the names of all
			// groups now on the server.
			var uniqueName =
				nameCreationService.CreateUniqueName(AlarmNameConvention.ALARM_GROUP_NAME, this.ValidAlarmGroupNames,
					StringComparison.InvariantCultureIgnoreCase);
			ConverterManager.ConverterRepository.ValidAlarmGroupNames.Add(unModifiedName, uniqueName);
			return uniqueName;
		}

		/// <summary>
		/// Builds a fresh list of current group names on every read.
		/// </summary>
		private IList<string> ValidAlarmGroupNames
		{
			get
			{
				IList<string> validNames = new List<string>();
				foreach (var validName in this.AlarmServer.AlarmGroups)
				{
					validNames.Add(validName.Name);
				}

				return validNames;
			}
		}

		private string GetAlarmGroupName()
        {
            var originalAlarmGroupName = this.GetDefaultStringFromMultiLanguage(AlarmGroupKeyWords.NAME);
            if (String.IsNullOrEmpty(originalAlarmGroupName))
            {
                ConverterManager.ImportLogger.LogWarning(Resources.Texts.TextsIde.CouldNotFindAlarmGroupNameWillBeReplacedBy + "NewAlarm");
                originalAlarmGroupName = "NewAlarm";
            }
            return originalAlarmGroupName;
        }

        /// <summary>
        /// Resolved through GlobalReferenceService on every access rather than cached.
        /// </summary>
        private IAlarmServer AlarmServer => GlobalReferenceService.GetObject<IAlarmServer>("AlarmServer");

    }
}
