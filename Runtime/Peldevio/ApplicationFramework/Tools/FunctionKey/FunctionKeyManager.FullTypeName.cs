namespace Peldevio.ApplicationFramework.Tools.FunctionKey
{
    public partial class FunctionKeyManager
    {
        /// <summary>
        /// The name Type.GetType finds this type by from another assembly (the designer import looks
        /// the function key designer up by it).
        /// </summary>
        public static readonly string FullTypeName = typeof(FunctionKeyManager).AssemblyQualifiedName;
    }
}
