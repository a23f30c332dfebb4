/*
 * Feature flag for the run action whose enabled state is fixed at construction; the first base
 * argument is always false.
 */
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Interfaces.Features;

namespace Peldevio.ApplicationFramework.Tools.Run.Features
{
		public class RunActionFeature : Feature, IRunActionFeature
    {
			public RunActionFeature(bool isEnabled) 
            : base(false, isEnabled)
        {
        }
    }
}
