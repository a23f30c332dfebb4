namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The reference sample service of the IDE (ReferenceSampleServiceIde implements it).
    /// </summary>
    public interface IReferenceSampleServiceIde
    {
        void DoSomethingIde();
    }
}
