namespace Peldevio.ApplicationFramework.Tools.Screen.Alias
{
    /// <summary>
    /// The action to be done with the alias instance after calling DeleteAliasInstance method
    /// </summary>
    internal enum DeletingAction
    {
        /// <summary>
        /// No action.
        /// </summary>
        None,

        /// <summary>
        /// Proceed deleting the alias instance, but do not delete possible copies.
        /// </summary>
        Proceed,

        /// <summary>
        /// Do not delete the alias instance neither its possible copies.
        /// </summary>
        CancelOnAll
    }
}
