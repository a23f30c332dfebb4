/*
 * Records, for an alarm server, each dynamic-string part of its alarm items that points at a text
 * library group. FindReferences ignores any target that is not an IAlarmServer and does not use
 * actionToPerform. The walk goes from server to alarm group to alarm item to dynamic-string part,
 * and each matching part adds one TextLibraryCrossReferenceItem to the storage container.
 */
using System;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.CrossReference;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary.CrossReference
{
    public class TextLibraryInAlarmCrossReferenceFinder : CrossReferenceFinder
    {
        #region Constructors

        /// <summary>
        /// The category name passed to the base is the same one the provider reports as its
        /// CategoryName.
        /// </summary>
        public TextLibraryInAlarmCrossReferenceFinder()
            : base(CrossReferenceTypes.TextLibraryInAlarmCrossReference.ToString())
        {
        }

        #endregion Constructors

        #region Public Methods

        public override void FindReferences<TTarget, TSource>(ICrossReferenceContainerSignature storageContainer, object target, Action<TTarget, string, TSource> actionToPerform)
        {
            IAlarmServer alarmServer = target as IAlarmServer;

            if (alarmServer != null)
            {
                ReferenceAlarmItemTextLibrary(alarmServer, storageContainer);
            }
        }

        #endregion Public Methods

        #region Private Methods

        private void ReferenceAlarmItemTextLibrary(IAlarmServer alarmServer, ICrossReferenceContainerSignature storageContainer)
        {
            foreach (IAlarmGroup alarmGroup in alarmServer.AlarmGroups)
            {
                foreach (IAlarmItem alarmItem in alarmGroup.AlarmItems)
                {
                    foreach (IDynamicStringItem item in alarmItem.DynamicString.DynamicItems)
                    {
                        // Parts with a null or empty group name don't use the text library and are
                        // skipped, so no reference with an empty group is stored.
                        if (!string.IsNullOrEmpty(item.TextLibraryGroupName))
                        {
                            string fullName = item.GetFullName();
                            // Each reference stores the part's full name, the fixed label "Alarm
                            // Item" and the group it uses; two parts naming one group give two
                            // separate references.
                            storageContainer.AddReference(new TextLibraryCrossReferenceItem(fullName,  "Alarm " + "Item", item.TextLibraryGroupName));
                        }
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
