using Peldevio.ApplicationFramework.Interfaces.Constants;

namespace Peldevio.ApplicationFramework.Tools.Action.ActionEditors
{
    /// <summary>
    /// Parameter names of the recipe import/export actions the editors set.
    /// </summary>
    public static class OperationKeys
    {
        /// <summary>
        /// The runtime action's file name parameter ("fileName").
        /// </summary>
        public const string FILENAME = ActionConstants.DatabaseActionFileName;
    }
}
