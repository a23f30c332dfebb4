/*
 * View model of the system requirements page. It adds a parameterless error list and two change
 * notifications to INotifyDataErrorInfo.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal interface ISystemRequirementsViewModel : INotifyDataErrorInfo
    {
        /// <summary>
        /// Unlike INotifyDataErrorInfo.GetErrors(string), this overload takes no property name.
        /// </summary>
        IReadOnlyList<string> GetErrors();
        void NotifySaveCompleted();
        void NotifyPowerSavingChange();
    }
}
