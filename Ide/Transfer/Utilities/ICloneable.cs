namespace Transfer.Utilities
{
    /// <summary>
    /// An object that makes a copy of itself as a <typeparamref name="T"/>.
    /// </summary>
    public interface ICloneable<out T>
    {
        T Clone();
    }
}
