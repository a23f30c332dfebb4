// Stand-in for the controller library's constants (ControllerLibrary.Constants): the action names the IDE looks for.
namespace ControllerLibrary
{
    public static class Constants
    {
        public static class ActionNames
        {
            public const string SetActiveDisplay = "SetActiveDisplay";
        }
    }
}
