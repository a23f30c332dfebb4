namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Progress reporting for an import log form; every progress bar update must be made on the
    /// form's dispatcher thread.
    /// </summary>
    public interface IImportLogFormUI
    {
        /// <summary>
        /// Get or Sets max value of the progress bar.
        /// </summary>
        int ProgressBarMaximum { get; set; }

        /// <summary>
        /// Increments the progress bar. This must be done on the dispatcher thread of the form.
        /// </summary>
        void IncrementProgressBarValue();

        /// <summary>
        /// Resets the value of the progress bar to zero.
        /// </summary>
        void ResetProgressBarValue();
    }
}
