/*
 * Shows import messages in a list view with an icon per severity, and can be written to from any
 * thread. Log stores each message in LogList and in a pending cache under one lock. The cache is
 * drawn into the list view only while the window handle exists, either directly on the UI thread
 * or through BeginInvoke. OnHandleCreated flushes whatever was queued before the handle existed.
 * While a screen conversion is running, each message is prefixed with that screen's name.
 */
namespace Peldevio.ApplicationFramework.Tools.Terminal.TerminalChange
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Core.Api.Service;
    using Core.Api.Service.Exceptions;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Graphics.Controls;
    using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;

    /// <summary>
    /// Represents a message log where new messages appear at the end of the list and are sign with a symbol.
    /// </summary>
    public sealed class ImportLogControl : UserControl, IImportLogger
    {
        /// <summary>
        /// Resolved only inside Log, when a message is written, not at construction.
        /// </summary>
        private readonly ILazy<IConverterApiService> converterApiService;
        /// <summary>
        /// Guards controlHandleCreated, additions to logList and every access to logCache.
        /// </summary>
        private readonly object lockObject;
        /// <summary>
        /// Pairs of message and image index not yet added to the list view; FlushCachedEntries
        /// drains it.
        /// </summary>
        private readonly List<(string, int)> logCache;
        /// <summary>
        /// Keeps the text of every logged message, including ones never drawn because no handle
        /// existed.
        /// </summary>
        private List<string> logList;
        /// <summary>
        /// Read under the lock by Log and FlushCachedEntries to decide whether the list view may be
        /// touched.
        /// </summary>
        private bool controlHandleCreated;
        private IContainer components;

        private ListView logListView;
        private ImageList logImageList;
        private ColumnHeader messageColumnHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLogControl" /> class.
        /// </summary>
        public ImportLogControl()
            : this(ServiceContainerCF.GetServiceLazy<IConverterApiService>())
        {
        }

        private ImportLogControl(ILazy<IConverterApiService> converterApiService)
        {
            this.converterApiService = converterApiService;
            this.lockObject = new object();
            this.InitializeComponent();
            this.logCache = new List<(string, int)>();
        }

        /// <summary>
        /// Gets the log list.
        /// </summary>
        /// <value>The log list.</value>
        public IList<string> LogList
        {
            get
            {
                // The getter takes no lock itself, but Log calls it only inside the lock.
                return this.logList ?? (this.logList = new List<string>());
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.HandleCreated" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data. </param>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            lock (this.lockObject)
            {
                // Set before flushing so that FlushCachedEntries passes its handle check and shows
                // entries logged earlier.
                this.controlHandleCreated = true;
            }

            this.FlushCachedEntries();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.HandleDestroyed" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs" /> that contains the event data. </param>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            lock (this.lockObject)
            {
                // Cleared before the base call, so any Log after this point only caches its entry.
                this.controlHandleCreated = false;
            }

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// imageIndex selects the icon from logImageList, whose keys are Info at 0, Warning at 1
        /// and Error at 4.
        /// </summary>
        private void Log(string message, int imageIndex)
        {
            try
            {
                if (this.converterApiService != null)
                {
                    var converterApiService = this.converterApiService.Value;
                    // Example: "Text missing" logged during an unfinished conversion of screen
                    // Main becomes "[Main] Text missing"; a null screen name gives "[] Text
                    // missing".
                    if (converterApiService != null && converterApiService.CurrentDesignerHost != null && converterApiService.CurrentScreenDesignerView != null && !converterApiService.CurrentScreenConversionFinished)
                    {
                        var screen = converterApiService.CurrentScreenDesignerView.RootDesigner?.ScreenWindow?.Name;
                        message = "[" + screen + "] " + message;
                    }
                }
            }
            catch (ServiceNotAvailableException ex)
            {
                // The message is still logged, just without a screen prefix.
                Trace.TraceWarning("Logger can't be used because of the following reason: " + ex.Message);
            }

            bool handleCreated;
            lock (this.lockObject)
            {
                // The flag is read in the same lock as the add, so a concurrent OnHandleCreated
                // flush either sees this entry or this call flushes it itself.
                handleCreated = this.controlHandleCreated;
                this.LogList.Add(message);
                this.logCache.Add((message, imageIndex));
            }

            if (!handleCreated)
            {
                // The entry stays cached until OnHandleCreated flushes it.
                return;
            }

            if (this.InvokeRequired == false)
            {
                this.FlushCachedEntries();
            }
            else
            {
                try
                {
                    // Queues the flush on the UI thread without waiting; a failure is only traced
                    // and the entry stays cached for a later flush.
                    this.BeginInvoke(new Action(this.FlushCachedEntries));
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Exception while trying to flush log messages: " + ex.Message);
                }
            }
        }

        private void FlushCachedEntries()
        {
            List<(string, int)> entries;
            lock (this.lockObject)
            {
                // If the control is disposed or disposing, cached entries are left in place and
                // never drawn.
                if (this.controlHandleCreated == false || this.logCache.Count == 0 || (this.IsDisposed || this.Disposing))
                {
                    return;
                }

                // Copy and clear under the lock, then update the list view outside it, so loggers
                // on other threads are not blocked by UI work.
                entries = new List<(string, int)>(this.logCache);
                this.logCache.Clear();
            }

            // Redraw is suspended for the whole batch; the finally block guarantees EndUpdate even
            // if adding an item throws.
            this.logListView.BeginUpdate();
            try
            {
                foreach (var item in entries)
                {
                    string message = item.Item1;
                    int imageIndex = item.Item2;

                    this.logListView.Items.Add(message, imageIndex);
                }

                if (this.logListView.Items.Count > 0)
                {
                    // Scrolls so that the newest message is visible.
                    this.logListView.EnsureVisible(this.logListView.Items.Count - 1);
                }
            }
            finally
            {
                this.logListView.EndUpdate();
            }
        }

        void IImportLogger.LogMessage(string message)
        {
            this.Log(message, 0);
        }

        void IImportLogger.LogInformation(string message)
        {
            // Uses the same Info icon as LogMessage.
            this.Log(message, 0);
        }

        void IImportLogger.LogWarning(string message)
        {
            this.Log(message, 1);
        }

        void IImportLogger.LogError(string message)
        {
            // Index 4 is the image keyed Error; indexes 2 and 3 are not used by any logging
            // method.
            this.Log(message, 4);
        }

        IList<string> IImportLogger.LogList => this.LogList;

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    // components owns logImageList, so disposing it also releases the icons.
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportLogControl));
            this.components = new System.ComponentModel.Container();
            this.logListView = new System.Windows.Forms.ListView();
            this.logImageList = new System.Windows.Forms.ImageList(this.components);
            this.messageColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            // logListView
            //
            this.logListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.messageColumnHeader});
            this.logListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.logListView.Location = new System.Drawing.Point(0, 0);
            this.logListView.Name = "logListView";
            this.logListView.Size = new System.Drawing.Size(635, 482);
            this.logListView.SmallImageList = this.logImageList;
            this.logListView.TabIndex = 0;
            this.logListView.UseCompatibleStateImageBehavior = false;
            this.logListView.View = System.Windows.Forms.View.Details;
            //
            // logImageList
            //
            this.logImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("logImageList.ImageStream")));
            this.logImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.logImageList.Images.SetKeyName(0, "Info");
            this.logImageList.Images.SetKeyName(1, "Warning");
            this.logImageList.Images.SetKeyName(4, "Error");
            //
            // messageColumnHeader
            //
            this.messageColumnHeader.Width = 600;
            //
            // ImportLogControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logListView);
            this.Name = "ImportLogControl";
            this.Size = new System.Drawing.Size(635, 482);
            this.ResumeLayout(false);
        }
        #endregion
    }

}
