namespace Peldevio.ApplicationFramework.Tools.ProjectManager.Features
{
    /// <summary>
    /// This class represents the UseForcedParentScreenFeature feature: screens following a forced parent (template) screen.
    /// </summary>
    public class UseForcedParentScreenFeature : Peldevio.ApplicationFramework.Common.Features.Feature
    {
        public UseForcedParentScreenFeature(bool isEnabled) : base(false, isEnabled) { }
    }
}
