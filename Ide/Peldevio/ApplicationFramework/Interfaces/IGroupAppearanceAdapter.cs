/*
 * An appearance adapter that also reads all infos of one appearance type as a list and writes such
 * a list back.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IGroupAppearanceAdapter : IAppearanceAdapter
    {
        List<IAppearanceInfo> GetAppearanceInfos<T>() where T : IAppearanceInfo;
        void SetAppearanceInfos(List<IAppearanceInfo> appearanceInfos);
    }
}
