namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages
{
    /// <summary>
    /// What the structured tags confirmation shows: its title and question, whether the project is
    /// saved first, and whether the link to the structured tag limitations is offered.
    /// </summary>
    public class StructuredTagConfirmationDialogViewModel
    {
        public bool ShowProjectSaveMessage { get; set; }

        public bool ShowStructuredTagLimitationsLink { get; set; }

        public string Title { get; set; }

        public string ConfirmationText { get; set; }
    }
}
