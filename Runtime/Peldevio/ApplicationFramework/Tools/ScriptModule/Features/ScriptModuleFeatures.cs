/*
 * Two Feature subclasses that pass false as the first base flag and the caller's isEnabled as the
 * second; ScriptModule's ExecuteScript action names the first as its FeatureType.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.ScriptModule.Features
{
    public class ExecuteScriptActionVisiblityFeature : Feature
    {
        public ExecuteScriptActionVisiblityFeature(bool isEnabled)
            : base(false, isEnabled)
        { }
    }

    public class ScriptModulePaneVisiblityFeature : Feature
    {
        #region C'Tor

        public ScriptModulePaneVisiblityFeature(bool isEnabled)
            : base(false, isEnabled)
        { }
        #endregion
    }
}
