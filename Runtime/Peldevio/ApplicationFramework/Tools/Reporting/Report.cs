/*
 * Holds a report's template file name and output format, and hands the actual saving to an
 * IReportHandling service obtained from the platform factory. Saving by FileDirectory resolves a
 * folder through IFilePathLogic, may append "Exports" and "Reports" subfolders, then calls the
 * path-based Save, which makes sure the folder exists before calling the handler. The constructor
 * subscribes to the handler's saved, failed and printed events and re-raises them with this report
 * as sender. Dispose removes those subscriptions. Exceptions thrown after a target path is found
 * are reported through ReportGenerationFailed instead of propagating.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Core.Component.Api.ComponentModel;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.FilePath;
using Peldevio.ApplicationFramework.Interfaces.Reporting;
using Peldevio.ApplicationFramework.Common.Runtime;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Reporting;

public sealed class Report : DesignerItemBase, IReport, IComponent, IDisposable, IProtectableItem, IPublic, IProjectGuid
{
    /// <summary>
    /// As declared, both arrays are empty, so the Exports and Reports subfolder steps in
    /// Save(FileDirectory) match no directory until elements are placed in them.
    /// </summary>
    public static readonly FileDirectory[] AddExportToDirectories = { };

    public static readonly FileDirectory[] AllowedDirectories = { };

    private static readonly ILog _logger = LogManager.GetLogger(typeof(Report));

    /// <summary>
    /// Created on first use through ReportHandler; read it through that property so it is never
    /// null.
    /// </summary>
    private IReportHandling _reportHandling;
    private string _fileName;
    private ReportFormats _reportFormat;
    /// <summary>
    /// Created on first use through FilePathLogic, in the same way as the handler field.
    /// </summary>
    private IFilePathLogic _filePathLogic;

    [PeldevioBrowsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string FileName
    {
        get
        {
            return _fileName;
        }
        set
        {
            _fileName = value;
            // The value is stored before the notification, so listeners reading FileName see the
            // new value.
            FirePropertyChanged("FileName");
        }
    }

    [PeldevioBrowsable(false)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
    public string TemplatePath => FileName;

    [PeldevioBrowsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public ReportFormats ReportFormat
    {
        get
        {
            return _reportFormat;
        }
        set
        {
            _reportFormat = value;
            FirePropertyChanged("ReportFormat");
        }
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public event EventHandler<ReportPrintedEventArgs> ReportPrinted;

    [EditorBrowsable(EditorBrowsableState.Always)]
    public event EventHandler<ReportGenerationFailedEventArgs> ReportGenerationFailed;

    [EditorBrowsable(EditorBrowsableState.Always)]
    public event EventHandler<ReportSavedEventArgs> ReportSaved;

    public Report(FileInfo fileInfo)
        : this()
    {
        // Only the name part is kept: a file at C:\r\a.rpt gives "a.rpt". Chaining to this() wires
        // up event forwarding first.
        FileName = fileInfo.Name;
    }

    public Report(string fileName)
        : this()
    {
        FileName = fileName;
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public void Save(FileDirectory fileDirectory)
    {
        // Asks for a relative path, keyed by DisplayName, for the chosen directory.
        string targetPath = FilePathLogic.GetTargetPathForFile(fileDirectory, isAbsolutePath: false, DisplayName);
        // A two-character result, such as a bare drive like "C:", gets the application package
        // folder appended. A null result stays null, because ?.Length yields null, which is not
        // equal to 2.
        targetPath = ((targetPath?.Length == 2) ? Path.Combine(targetPath, GlobalsBase.Environment.Application.OS3PackagesFolderPathwithGUID) : targetPath);
        // An empty or null path means the path logic has no mapping for this directory.
        if (string.IsNullOrEmpty(targetPath))
        {
            LogUnsupportedFileDirectory(fileDirectory);
            return;
        }
        try
        {
            if (AddExportToDirectories.Contains(fileDirectory))
            {
                targetPath = Path.Combine(targetPath, "Exports");
            }
            if (AllowedDirectories.Contains(fileDirectory))
            {
                targetPath = Path.Combine(targetPath, "Reports");
                // Directory.CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(targetPath);
            }
            Save(targetPath);
        }
        catch (Exception ex)
        {
            // Any exception becomes a Saving failure event that carries the path built up to that
            // point.
            OnReportGenerationFailed(new ReportGenerationFailedEventArgs(GenerateReportAction.Saving, Name, targetPath, "Destination path is not valid.", ex));
        }
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    public void Save(string destinationPath)
    {
        // Null or empty input only logs a warning; no failure event is raised.
        if (string.IsNullOrEmpty(destinationPath))
        {
            _logger.Warn(string.Format(CultureInfo.CurrentCulture, "{0} - Destination path is empty or null so cannot save the report.", new object[1] { Name }));
            return;
        }
        // If the folder cannot be created, the method logs and returns, and no event is raised.
        if (!FilePathLogic.CreateDirectoryIfItDoesNotExist(destinationPath))
        {
            _logger.Warn(string.Format(CultureInfo.CurrentCulture, "{0} - Could not create the directory '{1}' to save the report in it.", new object[2] { Name, destinationPath }));
            return;
        }
        // Success or failure is reported later through the handler's events, which the constructor
        // forwards.
        ReportHandler.Save(this, destinationPath);
    }

    private IFilePathLogic FilePathLogic
    {
        get
        {
            // Lazy creation has no locking, so concurrent first access could create two instances.
            if (_filePathLogic == null)
            {
                _filePathLogic = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IFilePathLogic>();
            }
            return _filePathLogic;
        }
    }

    private IReportHandling ReportHandler
    {
        get
        {
            if (_reportHandling == null)
            {
                _reportHandling = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IReportHandling>();
            }
            return _reportHandling;
        }
    }

    /// <summary>
    /// These (sender, e) overloads match the handler's event signatures. They replace the handler
    /// as sender with this report.
    /// </summary>
    private void OnReportPrinted(object sender, ReportPrintedEventArgs e)
    {
        this.ReportPrinted?.Invoke(this, e);
    }

    private void OnReportGenerationFailed(object sender, ReportGenerationFailedEventArgs e)
    {
        this.ReportGenerationFailed?.Invoke(this, e);
    }

    private void OnReportSaved(object sender, ReportSavedEventArgs e)
    {
        this.ReportSaved?.Invoke(this, e);
    }

    /// <summary>
    /// These single-argument overloads raise this report's own events directly.
    /// </summary>
    private void OnReportSaved(ReportSavedEventArgs eventArgs)
    {
        this.ReportSaved?.Invoke(this, eventArgs);
    }

    private void OnReportGenerationFailed(ReportGenerationFailedEventArgs eventArgs)
    {
        this.ReportGenerationFailed?.Invoke(this, eventArgs);
    }

    private void OnReportPrinted(ReportPrintedEventArgs eventArgs)
    {
        this.ReportPrinted?.Invoke(this, eventArgs);
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribing stops the handler's event delegates from referencing this report after
        // disposal.
        ReportHandler.ReportSaved -= OnReportSaved;
        ReportHandler.ReportGenerationFailed -= OnReportGenerationFailed;
        ReportHandler.ReportPrinted -= OnReportPrinted;
        base.Dispose(disposing);
    }

    /// <summary>
    /// The explicit interface members forward to the public ones, so the change notifications still
    /// fire.
    /// </summary>
    string IReport.FileName
    {
        get
        {
            return FileName;
        }
        set
        {
            FileName = value;
        }
    }

    string IReport.Name
    {
        get
        {
            return Name;
        }
        set
        {
            Name = value;
        }
    }

    ReportFormats IReport.ReportFormat
    {
        get
        {
            return ReportFormat;
        }
        set
        {
            ReportFormat = value;
        }
    }

    void IReport.Save(string destinationPath)
    {
        Save(destinationPath);
    }

    void IReport.Save(FileDirectory fileDirectory)
    {
        Save(fileDirectory);
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    event EventHandler<ReportPrintedEventArgs> IReport.ReportPrinted
    {
        add
        {
            ReportPrinted += value;
        }
        remove
        {
            ReportPrinted -= value;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    event EventHandler<ReportSavedEventArgs> IReport.ReportSaved
    {
        add
        {
            ReportSaved += value;
        }
        remove
        {
            ReportSaved -= value;
        }
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    event EventHandler<ReportGenerationFailedEventArgs> IReport.ReportGenerationFailed
    {
        add
        {
            ReportGenerationFailed += value;
        }
        remove
        {
            ReportGenerationFailed -= value;
        }
    }

    private void LogUnsupportedFileDirectory(FileDirectory fileDirectory)
    {
        // FileDirectory.None produces no event. Any other value reaching here had no path mapping
        // and is reported as a failure.
        if (fileDirectory != FileDirectory.None)
        {
            // In the format string, placeholder {1} is the directory and {0} is the report name.
            string text = string.Format(CultureInfo.CurrentCulture, "File path generation for the file directory '{1}' is not implemented, cannot check the path availability and save file '{0}' for this file directory.", new object[2] { Name, fileDirectory });
            OnReportGenerationFailed(new ReportGenerationFailedEventArgs(GenerateReportAction.Saving, Name, string.Empty, text, null));
        }
    }

    public Report()
    {
        _reportFormat = default;
        // Subscribing here creates the handler through the platform factory, so every construction
        // depends on the service container.
        ReportHandler.ReportSaved += OnReportSaved;
        ReportHandler.ReportGenerationFailed += OnReportGenerationFailed;
        ReportHandler.ReportPrinted += OnReportPrinted;
    }
}
