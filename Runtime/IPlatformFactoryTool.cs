/// <summary>
/// Marks a tool that provides the platform factory; the tool manager loads such tools before all others.
/// </summary>
public interface IPlatformFactoryTool
{
}
