using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A feature that a project depends on; essential ones must be activated to open the project.
    /// </summary>
    public interface IFeatureDependency
    {
        Type TypeOfFeature { get; set; }

        string FriendlyName { get; set; }

        string Md5Hash { get; set; }

        bool IsEssential { get; set; }
    }
}
