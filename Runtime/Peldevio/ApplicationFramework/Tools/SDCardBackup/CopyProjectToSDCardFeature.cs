/*
 * A Feature whose parameterless constructor passes true for both base flags, while the other keeps
 * the first flag true and takes the second from isEnabled.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.SDCardBackup
{
    public class CopyProjectToSDCardFeature : Feature
    {
        #region C'Tor

        public CopyProjectToSDCardFeature()
            : base(true, true)
        { }

        public CopyProjectToSDCardFeature(bool isEnabled)
            : base(true, isEnabled)
        { }
        #endregion

    }
}
