using System.IO;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Script file source. 
    /// </summary>
    internal class ScriptFileSource : Core.Component.Engine.Design.IScriptSource, System.IDisposable
    {
        #region Private
        /// <summary>
        /// The Script encryption strategy. 
        /// </summary>
        private readonly ICSharpSerializationEncryptionStrategy encryptionStrategy;

        /// <summary>
        /// Script file path. 
        /// </summary>
        private readonly string scriptFilePath;

        /// <summary>
        /// File system watcher. 
        /// </summary>
        private readonly FileSystemWatcher fileSystemWatcher;

        /// <summary>
        /// The instance to use to raise change events. 
        /// </summary>
        private System.EventHandler scriptChangeObservers;

        /// <summary>
        /// Callback method when the current script file is renamed by someone else. 
        /// </summary>
        /// <param name="sender">Sender. </param>
        /// <param name="args">Event arugment. </param>
        private void OnRenamed(object sender, FileSystemEventArgs args)
        {
            // Only a rename whose new full path equals the watched path raises the event, so a
            // file renamed onto the script path counts, while renaming the script away does not.
            // The comparison is ordinal and case-sensitive.
            if (0 != string.Compare(args.FullPath, scriptFilePath, System.StringComparison.Ordinal))
            {
                return;
            }

            // The handler list is copied first so that a concurrent unsubscribe cannot set the
            // field to null between the check and the call.
            System.EventHandler observers = scriptChangeObservers;
            if (null == observers)
            {
                return;
            }

            observers(this, System.EventArgs.Empty);
        }

        #endregion Private

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ScriptFileSource class. 
        /// </summary>
        /// <param name="encryptionStrategy">The script encryption strategy. </param>
        /// <param name="scriptFilePath">Script file path to retrieve. </param>
        public ScriptFileSource(ICSharpSerializationEncryptionStrategy encryptionStrategy, string scriptFilePath)
        {
            this.encryptionStrategy = encryptionStrategy;
            // The path is made absolute because the watcher's directory and filter are taken from
            // it and OnRenamed compares it against the full path of the event.
            this.scriptFilePath = Path.GetFullPath(scriptFilePath) ?? string.Empty;

            // NotifyFilters.FileName limits the watcher to name changes, so edits to the file's
            // content raise no event here.
            fileSystemWatcher = new FileSystemWatcher
            {
                Path = Path.GetDirectoryName(this.scriptFilePath),
                Filter = Path.GetFileName(this.scriptFilePath),
                NotifyFilter = NotifyFilters.FileName
            };

            fileSystemWatcher.Renamed += OnRenamed;

            // To make sure to start watching the changes, the enable raising events property always should be set to true. 
            fileSystemWatcher.EnableRaisingEvents = true;
        }

        #endregion Constructor 

        #region Property
        /// <summary>
        /// Gets script text. 
        /// </summary>
        public string ScriptText
        {
            get
            {
                // The file is read and decoded through the strategy on every access, never cached,
                // so each read reflects the current file on disk.
                return this.encryptionStrategy.LoadScriptFile(this.scriptFilePath);
            }
        }
        #endregion Property

        #region Event
        /// <summary>
        /// Event when script text changed. 
        /// </summary>
        public event System.EventHandler TextChanged
        {
            add
            {
                System.EventHandler scriptChangedObservers;
                System.EventHandler updatedObservers;
                do
                {
                    scriptChangedObservers = this.scriptChangeObservers;
                    // Lock-free add: the new list is built from a snapshot and stored only if the
                    // field still holds that snapshot, otherwise the loop retries with the newer
                    // value.
                    updatedObservers = (System.EventHandler)System.Delegate.Combine(scriptChangedObservers, value);
                }
                while (scriptChangedObservers != System.Threading.Interlocked.CompareExchange(ref this.scriptChangeObservers, updatedObservers, scriptChangedObservers));
            }

            remove
            {
                System.EventHandler scriptChangedObservers;
                System.EventHandler updatedObservers;
                do
                {
                    scriptChangedObservers = this.scriptChangeObservers;
                    // Same retry loop as add. Removing a handler that was never added leaves the
                    // list unchanged.
                    updatedObservers = (System.EventHandler)System.Delegate.Remove(scriptChangedObservers, value);
                }
                while (scriptChangedObservers != System.Threading.Interlocked.CompareExchange(ref this.scriptChangeObservers, updatedObservers, scriptChangedObservers));
            }
        }
        #endregion Event

        #region IDisposable Members
        /// <summary>
        /// Dispose. 
        /// </summary>
        public void Dispose()
        {
            // Unhooking first stops OnRenamed from being called on this instance while the watcher
            // shuts down.
            this.fileSystemWatcher.Renamed -= this.OnRenamed;
            this.fileSystemWatcher.Dispose();
            this.fileSystemWatcher.EnableRaisingEvents = false;
        }
        #endregion
    }
}
