/*
 * Feature whose enabled flag is set by the caller, passing false as the base's first argument.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.DataLogger.Features
{
    public class DataLoggerActionsFeature : Feature
    {
        public DataLoggerActionsFeature(bool isEnabled)
            : base(false, isEnabled)
        {
        }
    }
}
