namespace Peldevio.ApplicationFramework.Tools.Build
{
    /// <summary>
    /// The control serializer <see cref="CompactCodeDomSerializationProvider"/> hands out in place of the
    /// framework's ControlCodeDomSerializer.
    /// </summary>
    public sealed class CompactControlCodeDomSerializer : CompactFrameworkCodeDomSerializer
    {
        /// <summary>
        /// The shared instance.
        /// </summary>
        public static readonly CompactControlCodeDomSerializer abzc = new CompactControlCodeDomSerializer();

        private CompactControlCodeDomSerializer()
            : base("System.Windows.Forms.Design.ControlCodeDomSerializer")
        {
        }
    }
}
