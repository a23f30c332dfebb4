/*
 * Serves alarm groups to a DevExpress master-detail view. The base list holds one placeholder
 * AlarmGroup row. The hiding indexer, Count and the IRelationList members instead read the
 * separate AlarmGroups list, giving one relation per group whose detail rows are that group's
 * AlarmItems.
 */
using DevExpress.Data;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
    public class AlarmServerBindings : BindingList<IAlarmGroup>, IRelationList
    {
        public BindingList<IAlarmGroup> AlarmGroups;
        public AlarmServerBindings()
        {
            AlarmGroups = new BindingList<IAlarmGroup>();
            Add(new AlarmGroup());
        }

        public AlarmServerBindings(BindingList<IAlarmGroup> alarmGroups)
        {
            // Keeps the caller's list itself, not a copy, so later changes to it show up here.
            this.AlarmGroups = alarmGroups;
            Add(new AlarmGroup());
        }

        /// <summary>
        /// Removal requests do nothing, so the placeholder row added by the constructors stays in
        /// the base list.
        /// </summary>
        protected override void RemoveItem(int index)
        {
        }

        /// <summary>
        /// These hide the base members only when called through this type. The cast requires each
        /// group to be an AlarmGroup.
        /// </summary>
        public virtual new AlarmGroup this[int index]
        {
            get
            {
                return (AlarmGroup)AlarmGroups[index];
            }
        }

        public virtual new int Count
        {
            get
            {
                return AlarmGroups.Count;
            }
        }

        IList IRelationList.GetDetailList(int listSourceRow, int relationIndex)
        {
            // A relationIndex equal to or past Count returns null here and never reaches the indexer.
            if (AlarmGroups.Count == 0 || AlarmGroups.Count <= relationIndex)
            {
                return null;
            }
            return AlarmGroups[relationIndex].AlarmItems;
        }
        string IRelationList.GetRelationName(int listSourceRow, int relationIndex)
        {
            if (AlarmGroups.Count == 0 || AlarmGroups.Count <= relationIndex)
            {
                return string.Empty;
            }
            return AlarmGroups[relationIndex].Name;
        }
        bool IRelationList.IsMasterRowEmpty(int listSourceRow, int relationIndex)
        {
            return false;
        }
        /// <summary>
        /// With no groups this still reports one relation, whose name is empty and whose detail
        /// list is null. With three groups it reports 3.
        /// </summary>
        int IRelationList.RelationCount
        {
            get
            {
                if (AlarmGroups.Count == 0)
                    return 1;
                return AlarmGroups.Count;
            }
        }
    }
}
