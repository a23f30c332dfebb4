using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;

namespace Peldevio.ApplicationFramework.ICommon.Constant
{
    /// <summary>
    /// Numbers shared by the older designer project import.
    /// </summary>
    public static class ConstBase
    {
        /// <summary>
        /// The built-in controller's number: the import's internal variables controller.
        /// </summary>
        public const int BuiltInControllerNumber = ControllerConverterManager.InternalVariablesConstant;
    }
}
