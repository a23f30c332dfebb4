/*
 * Three dialogs adapt the general database backup dialog to the non-volatile database, overriding
 * only texts and locations while the base class does the backup work. NonVolatileBackupDialog
 * supplies the translated title, the copy message and an export folder. Its two SD card subclasses
 * also supply an insert-card prompt, their own export path and their own folder. The SD subclasses
 * differ from each other only in those resolved locations and in the IncrementFileName value each
 * sets in its constructor.
 */
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database;

namespace Peldevio.ApplicationFramework.Tools.NonVolatile
{
    public class NonVolatileBackupDialog : DatabaseBackupDialog
    {
        /// <summary>
        /// useAsyncCopy is optional and defaults to false. Both arguments pass unchanged to the
        /// base dialog.
        /// </summary>
        public NonVolatileBackupDialog(bool showCancelButton, bool useAsyncCopy = false)
            : base(showCancelButton, useAsyncCopy)
        {
        }

        protected override string DialogTitle
        {
            get
            {
                return TextsCF.BackUpNonVolatileDatabase.GetTranslation();
            }
        }

        protected override string CopyDatabaseMessage
        {
            get
            {
                return TextsCF.NonVolatileCopy.GetTranslation();
            }
        }

        public override string ExportFolder
        {
            get 
            { 
                return StringResolver.Resolve("", 62704); 
            }
        }
    }

    public class NonVolatileBackupSdDialog : NonVolatileBackupDialog
    {
        /// <summary>
        /// Only showCancelButton is passed on, so useAsyncCopy keeps its default of false.
        /// IncrementFileName is set after the base constructors run, replacing any value they set.
        /// </summary>
        public NonVolatileBackupSdDialog(bool showCancelButton)
            : base(showCancelButton)
        {
            IncrementFileName = false;
        }
         protected override string WaitingForCardMessage
        {
            get
            {
                return TextsCF.DatabaseRestorePleaseInsertSDCard.GetTranslation();
            }
        }

        public override string ExportPath
        {
            get 
            { 
                return StringResolver.Resolve("", 58830); 
            }
        }

        /// <summary>
        /// Replaces the folder from NonVolatileBackupDialog, so this SD variant never uses the
        /// parent's location.
        /// </summary>
        public override string ExportFolder
        {
            get { return StringResolver.Resolve("", 63320); }
        }
    }

    public class NonVolatileBackupSdIncrementalDialog : NonVolatileBackupDialog
    {
        public NonVolatileBackupSdIncrementalDialog(bool showCancelButton)
            : base(showCancelButton)
        {
            // Opposite of NonVolatileBackupSdDialog, which sets this flag to false.
            IncrementFileName = true;
        }
        /// <summary>
        /// Uses the same insert-card prompt as NonVolatileBackupSdDialog.
        /// </summary>
        protected override string WaitingForCardMessage
        {
            get
            {
                return TextsCF.DatabaseRestorePleaseInsertSDCard.GetTranslation();
            }
        }
        public override string ExportPath
        {
            get 
            { 
                return StringResolver.Resolve("", 62989); 
            }
        }

        public override string ExportFolder
        {
            get { return StringResolver.Resolve("", 61274); }
        }
    }
}
