/*
 * A single yes-or-no query on whether a given basic tag is exposed.
 */
using Peldevio.ApplicationFramework.Interfaces.Tag;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Implemented by LogicalTagServiceCF
    /// </summary>
    public interface ITagExposure
    {
        bool GetTagExposure(IBasicTag dataItem);
    }
}
