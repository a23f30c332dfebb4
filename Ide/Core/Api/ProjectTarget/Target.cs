/*
 * Immutable holder behind ITarget. The constructors copy the platform id, optional version, name
 * and project file name into readonly fields, and the interface properties return those fields
 * unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using Core.Api.Platform;

namespace Core.Api.ProjectTarget
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class Target : ITarget
    {
        /// <summary>
        /// Chains to the full constructor with TargetPlatformVersion.None, which matches the
        /// ITarget rule that an absent version reads as None.
        /// </summary>
        public Target(TargetPlatform id, string name, string projectFileName) : this(id, TargetPlatformVersion.None, name, projectFileName)
        {
        }

        public Target(TargetPlatform id, TargetPlatformVersion platformVersion, string name, string projectFileName)
        {
            m_Id = id;
            m_PlatformVersion = platformVersion;
            m_Name = name;
            m_ProjectFileName = projectFileName;
        }

        #region ITarget properties

        /// <summary>
        /// These are explicit implementations, so the properties are reachable only through an
        /// ITarget reference and not through a Target variable.
        /// </summary>
        TargetPlatform ITarget.Id => m_Id;

        TargetPlatformVersion ITarget.PlatformVersion => m_PlatformVersion;

        string ITarget.Name => m_Name;

        string ITarget.ProjectFileName => m_ProjectFileName;

        #endregion ITarget properties

        public override string ToString()
        {
            return m_Name;
        }

        #region Fields

        private readonly TargetPlatform m_Id;
        private readonly TargetPlatformVersion m_PlatformVersion;
        private readonly string m_Name;
        private readonly string m_ProjectFileName;

        #endregion Fields
    }
}
