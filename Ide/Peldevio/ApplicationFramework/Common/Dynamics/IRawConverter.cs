namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    /// <summary>
    /// Marks the dynamics converters that pass the raw value on (RawConverter, TimeSpanSecondsConverter).
    /// </summary>
    public interface IRawConverter
    {
    }
}
