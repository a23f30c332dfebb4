namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    using System;
    using System.Linq;
    using Core.Api.ProjectTarget;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using System.Collections.Generic;
    using Assertion = Core.Utilities.Assertion;

    /// <summary>
    /// Implements the naming constraint rules for IX.
    /// </summary>
    internal sealed class IxNamingConstraints : Design.INamingConstraints
    {
        private readonly ILazy<ITargetService> targetService;

        private readonly ILazy<Interfaces.ITypeListService> typeListService; 

        /// <summary>
        /// The system names are built once, on first read. They keep their original case, unlike
        /// the application names.
        /// </summary>
        private readonly Lazy<ISet<string>> reservedSystemNames =
            new Lazy<ISet<string>>(() => new[] { "_Application", "_Library", "_System", "_TextPool" }.ToSet());

        private readonly Lazy<ISet<string>> reservedApplicationNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="IxNamingConstraints"/> class.
        /// </summary>
        /// <param name="targetService">The target service.  Wrapped with a lazy construct due to startup 
        /// performance improvement.</param>
        /// <param name="typeListService">The type list service.  Wraped with a lazy construct due to startup
        /// improvement.</param>
        public IxNamingConstraints(ILazy<ITargetService> targetService, ILazy<Interfaces.ITypeListService> typeListService)
        {
            // Only the target service is asserted non-null; the type list service is used lazily
            // inside the application-names factory.
            Assertion.Assert.IsNotNull(targetService, "targetService");
            this.targetService = targetService;
            this.typeListService = typeListService;

            // Names come from the base name of every designer type, lower-cased. The list is built
            // on first access and then cached for the life of this instance.
            reservedApplicationNames =
                new Lazy<ISet<string>>(() => this.typeListService.Value.GetDesigners()
                    .Select(info => info.Type)
                    .Select(a => DesignerProjectItem.GetBaseNameFromType(a).ToLower())
                    .ToSet());
        }

        /// <summary>
        /// Gets the system reserved keywords.
        /// </summary>
        /// <value>The system reserved keywords.</value>
        public ISet<string> ReservedSystemNames
        {
            get
            {
                return this.reservedSystemNames.Value;
            }
        }

        /// <summary>
        /// Gets the application reserved keywords.
        /// </summary>
        /// <value>The application reserved keywords.</value>
        public ISet<string> ReservedApplicationNames
        {
            get
            {
                return this.reservedApplicationNames.Value;
            }
        }

        /// <summary>
        /// Determines whether the given string is within the length bounds based upon the
        /// IX project name, the development templates and the given constraint.
        /// </summary>
        /// <param name="length">The length.</param>
        /// <param name="maxLength">The maximum overall length.</param>
        /// <param name="lengthOfOtherPortionsOfPath">The length of other portions of path.</param>
        /// <returns><c>true</c> if bounds are valid; otherwise, <c>false</c>.</returns>
        public bool IsNameLengthValid(int length, int maxLength, int lengthOfOtherPortionsOfPath)
        {
            // With no open project or an empty project path, any length is accepted.
            if (string.IsNullOrEmpty(this.ProjectPath))
            {
                return true;
            }

            // One character is reserved for the separator after the project path. For example,
            // maxLength 260, a 100-character path and 20 other characters give an allowed length
            // of 260 - (100 + 1 + 20) = 139.
            return length <= maxLength - (this.ProjectPath.Length + 1 + lengthOfOtherPortionsOfPath) ? true : false;
        }

        /// <summary>
        /// Gets the current ProjectPath.
        /// </summary>
        /// <value>The project path.</value>
        private string ProjectPath
        {
            get
            {
                // Returns an empty path when no target is current, which makes the length check
                // pass.
                if (this.targetService.Value.CurrentTargetInfo == null)
                {
                    return string.Empty;
                }

                return this.targetService.Value.CurrentTargetInfo.ProjectPath;
            }
        }
    }
}
