/*
 * Immutable result of a target check. It holds the target name found and whether the target is a
 * known compiled target and deprecated. The one-argument constructor records just a name, with
 * both flags false.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.TargetSupport
{
    internal class TargetTypeSupport
    {
        public TargetTypeSupport(string targetName)
        {
            IsCompiledTarget = false;
            IsTargetDeprecated = false;
            TargetName = targetName;
        }

        /// <summary>
        /// Used only when a matching terminal was found.
        /// </summary>
        public TargetTypeSupport(bool isCompiledTarget, bool isTargetDeprecated, string targetName)
        {
            IsCompiledTarget = isCompiledTarget;
            IsTargetDeprecated = isTargetDeprecated;
            TargetName = targetName;
        }

        public bool IsCompiledTarget { get; }
        public bool IsTargetDeprecated { get; }
        public string TargetName { get; }
    }
}
