namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers
{
    /// <summary>
    /// The parts of a block's signal value path the generated block-signal bindings name, as the
    /// example binding in <see cref="DynamicsHelper"/> shows them ([Tag1].[Signals].[Value]).
    /// (Its callers name the first holder Texts; under that name it would hide the Resources.Texts.Texts class.)
    /// </summary>
    internal static class BlockSignalPathNames
    {
        public const string SIGNALS = "Signals";
    }

    /// <summary>
    /// The value member of a block's signal path, in brackets as the example binding shows it.
    /// </summary>
    internal static class DataActionTypes
    {
        public const string Value = "[Value]";
    }
}
