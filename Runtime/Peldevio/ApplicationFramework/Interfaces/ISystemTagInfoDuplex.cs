namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A system tag description whose tag can also be written from the project: its value and its
    /// changes are those of the system tag.
    /// </summary>
    public interface ISystemTagInfoDuplex : ISystemTagInfo, IValue
    {
    }
}
