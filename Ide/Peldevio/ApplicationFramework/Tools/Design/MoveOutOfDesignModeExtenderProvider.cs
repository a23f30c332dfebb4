namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Names of the component view that generated screen code initializes its components through.
    /// </summary>
    internal static class MoveOutOfDesignModeExtenderProvider
    {
        /// <summary>
        /// The field of the generated screen that holds its component view.
        /// </summary>
        public const string ComponentViewRootName = "ComponentViewRoot";

        /// <summary>
        /// The component view's method that sets the security groups a component requires.
        /// </summary>
        public const string ComponentViewInitializationMethodName = "ComponentViewInitialization";
    }
}
