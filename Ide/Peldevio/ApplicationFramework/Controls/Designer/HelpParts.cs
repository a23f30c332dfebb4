namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// The parts of a designer view that ask for contextual help.
    /// </summary>
    public enum HelpParts
    {
        SecurityGroupsViewGrid,
        SecurityConfigurationUsersViewGrid
    }
}
