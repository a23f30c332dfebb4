namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A system tag that is registered only while IsSupported holds for the project's terminal.
    /// </summary>
    public interface ITargetDependentSystemTag
    {
        System.Func<ITerminal, string, bool> IsSupported { get; }
        ISystemTagInfo SystemTagInfo { get; }
    }
}
