/*
 * Publishes the name of the most recently loaded recipe as a read-only string system tag. The
 * tag's metadata is built once in the constructor, with a localized name, description and project
 * category, a size of 100 and an empty initial value, and it is not changed afterwards. The public
 * constructor gets the system tag service from the service container as an ILazy, and its Value is
 * read only when SetLatestLoadedRecipeName passes a new name to UpdateSystemTags.
 */
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.SystemTag;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class LatestLoadedRecipeNameSystemTag
    {
        private readonly SystemTagInfo m_LatestLoadedRecipeNameTagInfo;
        private readonly ILazy<ISystemTagServiceCF> m_SystemTagServiceCF;
        public SystemTagInfo LatestLoadedRecipeNameTagInfo => m_LatestLoadedRecipeNameTagInfo;

        public LatestLoadedRecipeNameSystemTag() : this(ServiceContainerCF.GetServiceLazy<ISystemTagServiceCF>())
        {
        }

        /// <summary>
        /// Takes the service directly, so a caller can supply one without going through the service
        /// container.
        /// </summary>
        internal LatestLoadedRecipeNameSystemTag(ILazy<ISystemTagServiceCF> systemTagServiceCF)
        {
            this.m_SystemTagServiceCF = systemTagServiceCF;

            this.m_LatestLoadedRecipeNameTagInfo = new SystemTagInfo(TextsCF.SystemTagLatestLoadedRecipeNameName,
                                                                     TextsCF.SystemTagLatestLoadedRecipeNameDescription, TextsCF.SystemTagProjectCategory,
                                                                     BEDATATYPE.BEDATATYPE_STRING, 100, AccessRights.ReadOnly, string.Empty);
        }

        internal void SetLatestLoadedRecipeName(string recipeName) =>
            this.m_SystemTagServiceCF.Value.UpdateSystemTags(this.LatestLoadedRecipeNameTagInfo, recipeName, false);
    }
}
