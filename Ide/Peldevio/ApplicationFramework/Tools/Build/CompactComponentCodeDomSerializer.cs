namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// The component serializer <see cref="CompactCodeDomSerializationProvider"/> hands out in place of the
    /// framework's ComponentCodeDomSerializer.
    /// </summary>
    public sealed class CompactComponentCodeDomSerializer : CompactFrameworkCodeDomSerializer
    {
        /// <summary>
        /// The shared instance.
        /// </summary>
        public static readonly CompactComponentCodeDomSerializer abyr = new CompactComponentCodeDomSerializer();

        private CompactComponentCodeDomSerializer()
            : base("System.ComponentModel.Design.Serialization.ComponentCodeDomSerializer")
        {
        }
    }
}
