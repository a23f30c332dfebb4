namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An adapter that stands for an object in scripts; IsNotNull is false for the null adapter.
    /// </summary>
    public interface IObjectCFAdapter
    {
        object AdaptedObject { get; set; }

        string Name { get; }

        bool IsNotNull { get; }
    }
}
