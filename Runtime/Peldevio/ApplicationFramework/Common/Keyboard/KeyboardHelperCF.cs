/*
 * Registers a Windows CE implementation of IKeyboardHelper through platform factory attributes,
 * and names the on-screen keyboard executable and layout files to be copied to output. The class
 * adds no behaviour of its own beyond supplying a logger through the overridden Log property.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    /// <summary>
    /// The executable is listed only for Arm and X86, while every layout file uses
    /// CpuArchitecture.Any.
    /// </summary>
    [PlatformFactory(typeof(KeyboardHelperCF), typeof(IKeyboardHelper))]
    [PlatformFactoryUsage(TargetPlatform.WindowsCE, CpuArchitecture.Any)]
    [CopyToOutput("OnScreenKeyboardCE.exe", false, false, CpuArchitecture.Arm | CpuArchitecture.X86)]
    [CopyToOutput(@"KeyboardLayouts\Numeric.kbl", true, false, CpuArchitecture.Any)]
    [CopyToOutput(@"KeyboardLayouts\NumericHex.kbl", true, false, CpuArchitecture.Any)]
    [CopyToOutput(@"KeyboardLayouts\NumericIP.kbl", true, false, CpuArchitecture.Any)]
    [CopyToOutput(@"KeyboardLayouts\US.kbl", true, false, CpuArchitecture.Any)]
    public class KeyboardHelperCF : KeyboardHelperBase
    {
        /// <summary>
        /// A single static logger is shared by all instances, and Log returns it, so output through
        /// Log is attributed to KeyboardHelperCF.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(KeyboardHelperCF));
        protected override ILog Log { get { return _log; } }
    }
}
