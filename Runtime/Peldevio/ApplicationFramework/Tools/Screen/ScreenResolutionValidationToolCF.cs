/*
 * Runs the base tool behavior, then a new screen resolution validation worker on each run; the
 * attribute declares it dependent on the screen manager tool.
 */
using Core.Api.Tools;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    using Peldevio.ApplicationFramework.Common.Tools;

    [DependentUpon(typeof(ScreenManagerToolCF))]
    public sealed class ScreenResolutionValidationToolCF : ToolBase
    {
        public ScreenResolutionValidationToolCF()
        {
            this.Name = "Screen Resolution Validation Tool CF";
        }

        protected override void Run()
        {
            base.Run();
            new ScreenResolutionValidationWorkerCf().Run();
        }
    }
}
