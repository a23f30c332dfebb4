namespace Core.Engine.ToolManager
{
    /// <summary>
    /// Marks a tool the designer's tool manager loads before the others.
    /// </summary>
    public interface ICoreTool
    {
    }
}
