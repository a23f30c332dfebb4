using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Utilities.ThreadingCF
{
    /// <summary>
    /// The UI-thread helper <see cref="PeldevioApplication.Initialize"/> creates by name: calls are marshalled
    /// through the invoker control of <see cref="WinFormsThreadHelper"/>, created on the thread that runs the
    /// message loop.
    /// </summary>
    public class ThreadHelperCF : WinFormsThreadHelper
    {
    }
}
