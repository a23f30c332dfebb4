using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// List of additional information files that should get added to the project
    /// </summary>
    [Serializable]
    public class AdditionalFileInfoList : List<IAdditionalFileInfo>
    {
        /// <summary>
        /// Create a empty filelist
        /// </summary>
        public AdditionalFileInfoList() : base()
        {

        }

        /// <summary>
        /// Create a filelist with IAdditionalFileInfos
        /// </summary>
        /// <param name="infos">IAdditionalFileInfo objects</param>
        public AdditionalFileInfoList(IEnumerable<IAdditionalFileInfo> infos) : base(infos)
        {

        }
    }
}
