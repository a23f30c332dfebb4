using System.Reflection;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Tells which members the current system generation leaves out as gaps, and how it builds.
    /// </summary>
    public interface ISystemGenerationService
    {
        /// <summary>
        /// True when the member is a gap of the current system, so it is not offered.
        /// </summary>
        bool IsSubjectConsideredGap(MemberInfo subject);

        /// <summary>
        /// True when the current system hides its gaps.
        /// </summary>
        bool IsSystemHidingGaps();

        /// <summary>
        /// True when the project is built with the .NET Core SDK.
        /// </summary>
        bool UseNetCoreSdk();
    }
}
