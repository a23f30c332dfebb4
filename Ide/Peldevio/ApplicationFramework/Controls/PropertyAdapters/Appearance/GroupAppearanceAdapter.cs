/*
 * Adapts a Group so that appearance edits reach every leaf element inside it. GetAppearanceInfos
 * walks the group tree and builds one info of type T per leaf, with all of its properties marked
 * as changed. SetAppearanceInfos then calls Apply on each info, which writes every property to
 * every element. RevertAppearance replays the lists kept in PreviewPropertyStorage in the same
 * way.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public class GroupAppearanceAdapter : AppearanceAdapter, IGroupAppearanceAdapter
    {
        public GroupAppearanceAdapter(Group group)
            : base(group)
        {
        }

        protected Group AdaptedGroup
        {
            get { return AdaptedObject as Group; }
        }

        protected virtual List<IAppearanceInfo> GetAppearanceInfos<T>() where T : IAppearanceInfo
        {
            var result = new List<IAppearanceInfo>();

            AddAppearanceInfos<T>(AdaptedGroup, result);
            return result;
        }

        protected virtual void SetAppearanceInfos(List<IAppearanceInfo> appearanceInfos)
        {
            foreach (IAppearanceInfo appearanceInfo in appearanceInfos)
            {
                appearanceInfo.Apply();
            }
        }

        /// <summary>
        /// Depth-first: nested groups are descended into and never get an info of their own, so
        /// result holds leaves in item order. Elements for which CreateInfo returns null are
        /// skipped.
        /// </summary>
        private void AddAppearanceInfos<T>(Group group, List<IAppearanceInfo> result) where T : IAppearanceInfo
        {
            foreach (FrameworkElement element in group.Items)
            {
                var groupElement = element as Group;

                if (groupElement != null)
                {
                    AddAppearanceInfos<T>(groupElement, result);
                    continue;
                }

                var defaultPropertyName = GetDefaultPropertyName<T>(element);
                var test = CreateInfo<T>(defaultPropertyName, element);
                if (test != null)
                {
                    // Marking everything as changed makes a later Apply write every property, not
                    // only those edited afterwards.
                    test.SetAllPropertiesChanged();
                    result.Add(test);
                }
            }
        }

        protected override void RevertAppearance()
        {
            // Each stored value is cast to List<IAppearanceInfo>, and applying each info writes
            // its held values back to its element.
            var properties = PreviewPropertyStorage.GetProperties();
            foreach (KeyValuePair<string, object> keyValuePair in properties)
            {
                foreach (IAppearanceInfo appearanceInfo in (List<IAppearanceInfo>)keyValuePair.Value)
                {
                    appearanceInfo.Apply();
                }
            }
        }

        List<IAppearanceInfo> IGroupAppearanceAdapter.GetAppearanceInfos<T>()
        {
            return GetAppearanceInfos<T>();
        }

        void IGroupAppearanceAdapter.SetAppearanceInfos(List<IAppearanceInfo> appearanceInfos)
        {
            SetAppearanceInfos(appearanceInfos);
        }
    }
}
