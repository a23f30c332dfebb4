/*
 * Checks a list of feature dependencies, and separately checks whether a project has gap items.
 */
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    public interface IFeatureDependencyValidator
    {
        bool CheckFeatureState(IReadOnlyList<IFeatureDependency> featureDependencies);

        bool HasGapItems(IProject project);
    }
}
