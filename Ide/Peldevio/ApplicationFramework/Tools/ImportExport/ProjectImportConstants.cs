namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// The tool tips of the tag import properties, named by their HelpDescription attributes.
    /// No text for them stands in the repository: each holds its own name.
    /// </summary>
    public static class ProjectImportConstants
    {
        public const string TagNameToolTip = nameof(TagNameToolTip);
        public const string OffsetToolTip = nameof(OffsetToolTip);
        public const string GainToolTip = nameof(GainToolTip);
        public const string AuditLogToolTip = nameof(AuditLogToolTip);
        public const string AccessToolTip = nameof(AccessToolTip);
        public const string SizeToolTip = nameof(SizeToolTip);
        public const string ArraySizeToolTip = nameof(ArraySizeToolTip);
        public const string IrnToolTip = nameof(IrnToolTip);
        public const string DescriptionToolTip = nameof(DescriptionToolTip);
        public const string PublicToolTip = nameof(PublicToolTip);
        public const string ReadExpressionToolTip = nameof(ReadExpressionToolTip);
        public const string WriteExpressionToolTip = nameof(WriteExpressionToolTip);
        public const string TypeToolTip = nameof(TypeToolTip);
        public const string PollGroupToolTip = nameof(PollGroupToolTip);
        public const string AlwaysActiveToolTip = nameof(AlwaysActiveToolTip);
        public const string NonVolatileToolTip = nameof(NonVolatileToolTip);
        public const string InitialValueToolTip = nameof(InitialValueToolTip);
    }
}
