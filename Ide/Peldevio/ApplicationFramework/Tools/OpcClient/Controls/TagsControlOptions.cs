namespace Peldevio.ApplicationFramework.Tools.OpcClient.Controls
{
    /// <summary>
    /// The tag grid's page in the IDE options; the grid keeps the instance the options service holds.
    /// </summary>
    public class TagsControlOptions : Common.Data.NotifyPropertyChanged
    {
        public override string ToString() => Resources.Texts.TextsIde.TagsControlOptions;
    }
}
