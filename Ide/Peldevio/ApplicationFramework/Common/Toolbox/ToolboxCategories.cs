namespace Peldevio.ApplicationFramework.Common.Toolbox
{
    /// <summary>
    /// The type a toolbox command category entry's item names; such an entry is not dragged.
    /// </summary>
    public class ToolboxCommandCategory
    {
    }

    /// <summary>
    /// The type an object style category entry's item names; such an entry is not dragged.
    /// </summary>
    public class ObjectStyleCategory
    {
    }
}
