namespace Peldevio.ApplicationFramework.Tools.ReferenceSample.Service
{
    // Needs to be public because the serializer needs to serialize this
    public class ReferenceSampleToolSettings
    {
        /// <summary>
        /// Needs a public getter and setter so the serializer can round-trip it.
        /// </summary>
        public bool SomeSetting { get; set; }
    }
}
