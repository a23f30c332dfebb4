namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Names of the variables the generated action handlers declare.
    /// </summary>
    internal static class ParameterAndReturnNames
    {
        public enum ParameterNames
        {
            adapter
        }
    }
}
