namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    /// <summary>
    /// The names under which the binding converter reads a binding's values: the binding's own
    /// property names (BindingMember, which no binding property carries, stands as its own name).
    /// </summary>
    internal static class HeaderText
    {
        public const string PropertyName = nameof(System.Windows.Forms.Binding.PropertyName);
        public const string DataSource = nameof(System.Windows.Forms.Binding.DataSource);
        public const string BindingMember = nameof(BindingMember);
        public const string FormattingEnabled = nameof(System.Windows.Forms.Binding.FormattingEnabled);
        public const string UpdateDataSource = nameof(System.Windows.Forms.Binding.DataSourceUpdateMode);
        public const string Converter = nameof(Converter);
    }
}
