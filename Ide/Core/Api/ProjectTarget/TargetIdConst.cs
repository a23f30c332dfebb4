using Core.Api.Platform;

namespace Core.Api.ProjectTarget
{
    /// <summary>
    /// The target ids (ITarget.Id) the validators compare the current target with.
    /// </summary>
    public static class TargetIdConst
    {
        /// <summary>
        /// The Windows CE (Pocket PC) panel target.
        /// </summary>
        public const TargetPlatform PocketCE = TargetPlatform.WindowsCE;

        public const TargetPlatform WPForms = TargetPlatform.WPF;
    }
}
