/*
 * A change-notifying container whose navigation infos can be enumerated, added one at a time or
 * cleared.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface INavigationInfoContainer : INotifyPropertyChanged
    {
        IEnumerable<INavigationInfo> NavigationInfos { get; }
        void AddNavigationInfo(INavigationInfo navigationInfo);
        void ClearNavigationInfos();
    }
}
