namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    using System.Windows;
    using Peldevio.ApplicationFramework.Interfaces;

    public partial class AppearanceAdapter
    {
        /// <summary>
        /// Apply the specified appearance info to a property of the adapted object.
        /// How the object looked before its first change since the last commit or revert is kept
        /// in the preview storage, so RevertAppearance can put it back: for a group, the infos of
        /// its members (the group hands its own change on to them).
        /// </summary>
        /// <typeparam name="T">Appearance info type</typeparam>
        /// <param name="propertyName">Property name</param>
        /// <param name="modifiedInfo">Modified property info; it may come from another object
        /// (a multiple selection applies the primary selection's info to every object)</param>
        protected virtual void ApplyInfo<T>(string propertyName, T modifiedInfo) where T : IAppearanceInfo
        {
            if (modifiedInfo == null)
            {
                return;
            }

            DependencyProperty dependencyProperty = GetDependencyProperty(propertyName, this.AdaptedObject);
            if (dependencyProperty == null)
            {
                return;
            }

            IGroupAppearanceAdapter groupAppearanceAdapter = this as IGroupAppearanceAdapter;
            if (groupAppearanceAdapter != null)
            {
                this.PreviewPropertyStorage.Store(propertyName, groupAppearanceAdapter.GetAppearanceInfos<T>());
            }
            else
            {
                // An object that takes no info of this kind is left as it is.
                T currentInfo = GetInfo<T>(propertyName);
                if (currentInfo == null)
                {
                    return;
                }

                this.PreviewPropertyStorage.Store(propertyName, currentInfo.Clone(true));
            }

            IAppearanceInfo appearanceInfo = modifiedInfo;
            if (appearanceInfo.DependencyObject != this.AdaptedObject || appearanceInfo.DependencyProperty != dependencyProperty)
            {
                appearanceInfo = appearanceInfo.Clone(this.AdaptedObject, dependencyProperty);
            }

            appearanceInfo.Apply();
        }
    }
}
