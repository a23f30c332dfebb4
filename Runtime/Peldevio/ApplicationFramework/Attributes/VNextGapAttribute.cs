using System;

namespace Peldevio.ApplicationFramework.Attributes
{
    /// <summary>
    /// Marks a member that is not supported on a target platform (a gap): design-time tools hide it when
    /// the system hides gaps.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class VNextGapAttribute : Attribute
    {
        /// <summary>Creates a new VNextGapAttribute.</summary>
        /// <param name="wpfIsGap">The member is a gap on WPF targets.</param>
        /// <param name="winFormsIsGap">The member is a gap on Windows Forms targets.</param>
        public VNextGapAttribute(bool wpfIsGap, bool winFormsIsGap)
        {
            WpfIsGap = wpfIsGap;
            WinFormsIsGap = winFormsIsGap;
        }

        /// <summary>Whether the member is a gap on WPF targets.</summary>
        public bool WpfIsGap { get; private set; }

        /// <summary>Whether the member is a gap on Windows Forms targets.</summary>
        public bool WinFormsIsGap { get; private set; }
    }
}
