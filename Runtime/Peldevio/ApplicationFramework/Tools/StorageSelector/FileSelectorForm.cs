/*
 * Adapts the storage selector dialog into a file picker. The constructor rebuilds the inherited
 * layout, and then a files combo box lists the files in the resolved folder that match a
 * comma-separated filter. Each listing is rebuilt when the form is shown, when the drive selection
 * changes and when refresh is clicked. Each rebuild clears the list and the stored selection
 * before it fills them again. The chosen entry's full path is kept in SelectedFilePath. The OK
 * button closes the dialog only when that path is non-empty.
 */
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Database;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Tools.StorageSelector.Model;
using System;

namespace Peldevio.ApplicationFramework.Tools.StorageSelector
{
    public class FileSelectorForm : StorageSelectorForm
    {
        private const int ButtonMargin = 2;
        /// <summary>
        /// Created inside Layout during construction, so it exists before any refresh handler can
        /// run.
        /// </summary>
        private NodeImageComboBox m_FilesComboBox;
        /// <summary>
        /// Form width when the primary screen is wider than 500 pixels; otherwise Width_720p is
        /// used.
        /// </summary>
        private const int Width_1080p = 560;
        private const int Width_720p = 470;
        /// <summary>
        /// Serves as the width of all three buttons and is also part of the files combo box width.
        /// </summary>
        private const int PlaceOfCancel = 110;
        private const int RefreshButtonMargin = 3;
        private const int ComboBoxMargin = 16;
        private const int OkYAxis = 139;
        private const int OkOffsetMargin = 80;
        private const int ComboBoxOffset = 30;
        /// <summary>
        /// An empty filter lists every file, because it becomes the single pattern "*".
        /// </summary>
        private string fileFilters = string.Empty;
        private string filePath = string.Empty;
        public FileSelectorForm(string appDataPath)
            : base(appDataPath, null)
        {
            Layout();
        }


        internal string FileFilters { get => fileFilters; set => fileFilters = value; }
        internal string SelectedFilePath { get => filePath; private set => filePath = value; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The first listing runs here, once the inherited form has finished showing, and not
            // in the constructor.
            RefreshFilesInComboBox();
        }
        private void RemovableDrives_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshFilesInComboBox();
        }
        private void RefreshButtonClick(object sender, EventArgs e)
        {
            RefreshFilesInComboBox();
        }
        private void FilesComboBox_IndexChanged(object sender, EventArgs e)
        {
            // Each entry is a Node that carries the full path, so the displayed text never has to
            // be parsed back.
            SelectedFilePath = null != m_FilesComboBox.SelectedItem
                ? ((Node)m_FilesComboBox.SelectedItem).FileSystemPath
                : string.Empty ;
        }
        private void RefreshFilesInComboBox()
        {
            // Clearing first means a failed path lookup leaves an empty list and no stale
            // selection.
            ResetFilesComboBox();

            string? exportPathString = TryGetMainPath();
            if (string.IsNullOrEmpty(exportPathString))
            {
                return;
            }

            List<string> backupFilePaths = FindBackupFiles(exportPathString);
            AddFilesToComboBox(backupFilePaths, exportPathString);
            // Selecting index 0 raises FilesComboBox_IndexChanged, which stores the newest file's
            // path as the default choice.
            if (m_FilesComboBox.Items.Count > 0)
            {
                m_FilesComboBox.SelectedIndex = 0;
            }

            string? TryGetMainPath()
            {
                string resolvedExportPath = GetResolvedExportPath();
                // Any missing or non-existent base folder yields null, and the refresh stops with
                // the list empty.
                if (string.IsNullOrEmpty(resolvedExportPath) || !Directory.Exists(resolvedExportPath))
                {
                    return null;
                }

                // The path is checked again because ResolveExportPath may append a subfolder that
                // does not exist.
                string exportPath = ResolveExportPath(resolvedExportPath);
                return !Directory.Exists(exportPath)
                    ? null
                    : string.IsNullOrEmpty(exportPath)
                        ? null
                        : exportPath;
            }

            List<string> FindBackupFiles(string exportPath)
            {
                return FilterBackupFiles(exportPath);
            }

            List<string> FilterBackupFiles(string directoryPath)
            {
                // Example: filters "bak, *.zip" give the patterns "*bak" and "*.zip". The combined
                // matches lose duplicates case-insensitively, are sorted newest write time first
                // and keep only their file names.
                return FileFilters.Split(new[]
                    {
                        ','
                    }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).DefaultIfEmpty("")
                    .SelectMany(
                        filter =>
                        {
                            // A filter without a dot gets a leading "*" so that it matches as a
                            // suffix, and the empty default filter becomes "*".
                            var searchPattern = filter.Contains('.') ? filter : "*" + filter;
                            return Directory.GetFiles(directoryPath, searchPattern);
                        }).Distinct(StringComparer.OrdinalIgnoreCase)
                    .OrderByDescending(f => File.GetLastWriteTime(f)).Select(Path.GetFileName).ToList();
            }

            void AddFilesToComboBox(List<string> backupFiles, string exportPath)
            {
                foreach (string fileName in backupFiles)
                {
                    // The name is joined back to the folder, and the file is checked again because
                    // it may have been removed since the search.
                    string fp = Path.Combine(exportPath, fileName);
                    FileInfo fi = new(fp);
                    if (!fi.Exists)
                    {
                        continue;
                    }
                    // Example: 1,572,864 bytes divided by 1,048,576 shows as "1.50" MB.
                    double fileSizeInMb = fi.Length / (1024.0 * 1024.0);
                    DateTime localCreatedDateTime = fi.LastWriteTime;
                    string fileSize = $"{fileSizeInMb:F2}";
                    string createdDate =
                        $"{DateTimeStringHelper.CreateTimeString(localCreatedDateTime.ToLocalTime(), DateTimeDisplayFormat.YearMonthDayTime, false)}";
                    // The label is the file name, the size and the modified date separated by
                    // tabs, and the Node stores fp as its file system path.
                    Node node = new(
                        $"{fileName}"
                        + $"\t{BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_Size.GetTranslation()}:{fileSize} MB"
                        + $"\t{BackupDatabasesResources.DatabaseRestoreFileSelectionDialog_ModifiedDate.GetTranslation()}:{createdDate}",
                        NodeType.AppData,
                        null,
                        fp);
                    m_FilesComboBox.Items.Add(node);
                }
            }
        }
        private string GetResolvedExportPath()
        {
            // An ExportPath of exactly two characters is used as it is; any other value falls back
            // to the common application data folder.
            return 2 == ExportPath.Length
                ? ExportPath
                : GlobalsBase.Environment.Application.CommonApplicationData;
        }
        private string ResolveExportPath(string path)
        {
            // Only a two-character path gets the packages folder appended; longer paths are
            // returned unchanged.
            return 2 != path.Length
                ? path
                : Path.Combine(path, GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID);
        }
        private void ResetFilesComboBox()
        {
            m_FilesComboBox.Items.Clear();
            // The path is reset together with the items, so OK cannot return a file that is no
            // longer listed.
            SelectedFilePath = string.Empty;
        }
        private void OkButtonClicked(object sender, EventArgs e)
        {
            // With nothing selected, a warning is shown and the dialog stays open.
            if (string.IsNullOrEmpty(SelectedFilePath))
            {
                ServiceContainerCF
                    .GetService<IMessageBoxServiceCF>()
                    .Show(TextsCF.NoFileSelected, TextsCF.Warning, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK);
            }
            else
            {
                // Setting DialogResult to OK is what makes FileSelectorService return
                // SelectedFilePath.
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }
        private void Layout()
        {
            // The local functions below share responseWidth and itemWidth, so
            // RecalculateWindowSize must run before the functions that size controls from
            // responseWidth.
            int responseWidth = 0, itemWidth = 0;
            Controls.Remove(this.m_ExportPathLabel);
            RecalculateWindowSize();
            DisposeLabels();
            RecalculateElementsWidths();
            InsertComboBox();
            ConfigureOkButton();
            LinkEvents();

            int RecalculateWindowSize()
            {
                // A primary screen wider than 500 pixels gives a width of 560; any other width
                // gives 470.
                responseWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width > 500
                    ? Width_1080p
                    : Width_720p;
                Width = responseWidth;
                return responseWidth;
            }

            void DisposeLabels()
            {
                m_ExportPathLabel.Dispose();
                Text = TextsCF.FileSelector.GetTranslation();
            }

            void RecalculateElementsWidths()
            {
                // Example: at width 560 this gives (560 - 330 - 16) / 4 = 53, using integer
                // division.
                itemWidth = GetItemWidth(Width);
                SetControlWidth(itemWidth);
            }

            void InsertComboBox()
            {
                m_RemovableDrivesComboBox.Location = new System.Drawing.Point(8, 20);
                // At width 560 the combo box is 560 - 110 + 80 = 530 wide, and 40-pixel items
                // leave room for the owner-drawn entries.
                m_FilesComboBox = new NodeImageComboBox
                {
                    DrawMode = DrawMode.OwnerDrawFixed,
                    DropDownStyle = ComboBoxStyle.DropDownList,
                    ItemHeight = 40,
                    Location = new System.Drawing.Point(8, 70),
                    Size = new System.Drawing.Size(responseWidth - PlaceOfCancel + OkOffsetMargin, 46),
                    SelectImage = SelectImage,
                };
                Controls.Add(m_FilesComboBox);
                m_FilesComboBox.BringToFront();
                // At width 560 the drives combo box is 530 wide, matching the files combo box.
                m_RemovableDrivesComboBox.Width = responseWidth - ComboBoxOffset;
                m_FilesComboBox.SelectedIndexChanged += new EventHandler(FilesComboBox_IndexChanged);
            }

            void ConfigureOkButton()
            {
                /// We want to explicitly call our handlers to ensure proper dialog closing.
                m_OkButton.DialogResult = DialogResult.None;
                // OkButtonClicked decides whether the dialog closes and with what result.
                m_OkButton.Click += new EventHandler(OkButtonClicked);
            }

            void LinkEvents()
            {
                this.m_RefreshButton.Click += new EventHandler(RefreshButtonClick);
                // Changing the drive lists the files again for the newly selected location.
                this.m_RemovableDrivesComboBox.SelectedIndexChanged += new EventHandler(RemovableDrives_SelectedIndexChanged);
            }
        }

        private int GetItemWidth(int width)
        {
            int controlWidth = 330;
            // The remaining width after a fixed 330 pixels and the margin is split into four gaps
            // and used as the spacing unit between buttons.
            int itemWidth = (width - controlWidth - ComboBoxMargin) / 4;
            return itemWidth;
        }
        private void SetControlWidth(int width)
        {
            m_CancelButton.Size = new(PlaceOfCancel, m_CancelButton.Height);
            // With width 53 the buttons sit at x = 53 (Cancel), 216 (Refresh) and 379 (OK), each
            // 110 wide, all on the row at y = 139.
            m_CancelButton.Location = new System.Drawing.Point(width, OkYAxis);
            m_OkButton.Size = new(PlaceOfCancel, m_OkButton.Height);
            m_OkButton.Location = new System.Drawing.Point(width + (PlaceOfCancel + width) * 2, OkYAxis);
            m_RefreshButton.Size = new System.Drawing.Size(PlaceOfCancel, m_RefreshButton.Height);
            m_RefreshButton.Location = new System.Drawing.Point(
                width + PlaceOfCancel + width,
                OkYAxis);
        }
    }
}
