/*
 * Supplies deprecated-feature info as a list that cannot be modified through its interface.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public interface IDeprecatedFeaturesProvider
    {
        IReadOnlyList<IDeprecatedFeaturesInfo> GetDeprecatedFeatures();
    }
}
