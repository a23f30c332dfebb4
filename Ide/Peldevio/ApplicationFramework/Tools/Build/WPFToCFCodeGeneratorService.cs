using System.ComponentModel.Design;
using Core.Api.ProjectTarget;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// Writes the compact framework code file of a screen designer through one
    /// <see cref="WPFToCFCodeGenerator"/>, whose caches last until <see cref="Clear"/>.
    /// </summary>
    public class WPFToCFCodeGeneratorService : IWPFToCFCodeGeneratorService
    {
        private WPFToCFCodeGenerator m_Generator;

        /// <inheritdoc/>
        public string GenerateCode(ITargetInfo targetInfo, ITarget target, IDesignerHost designerHost)
        {
            m_Generator ??= new WPFToCFCodeGenerator();
            return m_Generator.GenerateCFCodeForCurrentScreenWindow(targetInfo, target, designerHost);
        }

        /// <summary>
        /// Drops the generator and its caches (e.g. when the project closes).
        /// </summary>
        public void Clear()
        {
            m_Generator = null;
        }

        /// <summary>
        /// Drops the generator and its caches after a build.
        /// </summary>
        public void CleanUp()
        {
            Clear();
        }
    }
}
