/*
 * Merges extension alarm distributor routes into the template, then decides which printer
 * distributor file to pass on, and returns the files the caller should merge. Execute branches on
 * which alarm distributor XML files exist. When both exist, extension routes get fresh consecutive
 * ids and are appended to the template. When only the extension exists, template routes are
 * stripped and the extension is queued if anything of its own remains. The printer distributor
 * step runs after either branch, and all files accumulate in one MergeResult created with the
 * command.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;

[ExportMergeCommand(typeof(IMergeCommand), typeof(AlarmDistributorMergeCommand), typeof(IAlarmDistributorCommand), typeof(AddressBookMergeCommand))]
internal class AlarmDistributorMergeCommand : IAlarmDistributorCommand
{
  private readonly IAlarmDistributorPeldevioExtractor alarmDistributorPeldevioExtractor;

  private readonly IAlarmDistributorSettings settings;

  /// <summary>
  /// Created once in the constructor, so repeated Execute calls add to the same result.
  /// </summary>
  private readonly MergeResult mergeResult;

  private readonly IFileInfoFactory fileInfoFactory;

  private readonly IAlarmDistributorXmlExtractor alarmDistributorXmlExtractor;


  [ImportingConstructor]
  public AlarmDistributorMergeCommand(IAlarmDistributorPeldevioExtractor alarmDistributorPeldevioExtractor, IAlarmDistributorXmlExtractor alarmDistributorXmlExtractor, IAlarmDistributorSettings settings, IFileInfoFactory fileInfoFactory)
  {
    this.alarmDistributorPeldevioExtractor = alarmDistributorPeldevioExtractor;
    this.settings = settings;
    this.mergeResult = new MergeResult();
    this.fileInfoFactory = fileInfoFactory;
    this.alarmDistributorXmlExtractor = alarmDistributorXmlExtractor;
  }

  public MergeResult Execute()
  {
    var templateExists = this.fileInfoFactory.Exists(this.settings.TemplateAlarmDistributorXml.Path);
    var extensionExists = this.fileInfoFactory.Exists(this.settings.ExtensionAlarmDistributorXml.Path);

    // When neither file exists, or only the template does, this block adds nothing and only the
    // printer distributor step below contributes files.
    if (templateExists && extensionExists)
    {
      this.AddRoutesWithId();
      this.mergeResult.AddFileToMerge(this.settings.TemplateAlarmDistributorPeldevio);
      this.mergeResult.AddFileToMerge(this.settings.TemplateAlarmDistributorXml);
    }
    else
    {
      if (extensionExists)
      {
        this.alarmDistributorXmlExtractor.RemoveTemplateRoutes(this.settings.ExtensionAlarmDistributorXml.XmlFile);

        // The extension is queued if routes remain after removal, or if its designer is already
        // marked as an extension even with no routes left.
        if (this.alarmDistributorXmlExtractor.GetRoutes(this.settings.ExtensionAlarmDistributorXml.XmlFile).Any() || this.alarmDistributorPeldevioExtractor.IsExtensionDesigner(this.settings.ExtensionAlarmDistributorPeldevio.XmlFile))
        {
          this.alarmDistributorPeldevioExtractor.SetDesignerGuidToExtension(this.settings.ExtensionAlarmDistributorPeldevio.XmlFile);

          this.mergeResult.AddFileToMerge(this.settings.ExtensionAlarmDistributorPeldevio);
          this.mergeResult.AddFileToMerge(this.settings.ExtensionAlarmDistributorXml);
        }
      }
    }

    // Runs in every branch, including when no alarm distributor file exists.
    this.templatePrinterDistributorXmlExtractor();

    return this.mergeResult;
  }



  private void AddRoutesWithId()
  {
    var extensionRoutes = this.alarmDistributorXmlExtractor.GetExtensionRoutes(this.settings.ExtensionAlarmDistributorXml.XmlFile).ToArray();
    // With no extension routes, the template is left unchanged and GetNextFreeRouteId is never
    // called.
    if (extensionRoutes.Any())
    {
      // Ids are assigned consecutively from the first free one: a free id of 7 and three routes
      // gives 7, 8 and 9.
      var freeRouteId = this.alarmDistributorXmlExtractor.GetNextFreeRouteId(this.settings.TemplateAlarmDistributorXml.XmlFile);

      for (int i = 0; i < extensionRoutes.Length; i++)
      {
        var route = extensionRoutes[i];
        this.alarmDistributorXmlExtractor.SetRouteId(route, freeRouteId);
        freeRouteId++;
      }

      this.alarmDistributorXmlExtractor.AddRoutes(this.settings.TemplateAlarmDistributorXml.XmlFile, extensionRoutes);

    }
  }

  /// <summary>
  /// An existing extension printer distributor file takes precedence: it is queued, and the
  /// template file is recorded in MergedFiles with HasBeenMerged cleared instead of being queued.
  /// Otherwise the template is queued only if it exists, and when neither file exists nothing is
  /// added.
  /// </summary>
  private void templatePrinterDistributorXmlExtractor()
  {
    /* Printer Distributor */

    var templatePDXExists = this.fileInfoFactory.Exists(this.settings.TemplatePrinterDistributorXml.Path);

    if (this.fileInfoFactory.Exists(this.settings.ExtensionPrinterDistributorXml.Path))
    {
      this.mergeResult.AddFileToMerge(this.settings.ExtensionPrinterDistributorXml);
      this.settings.TemplatePrinterDistributorXml.HasBeenMerged = false;
      // The file is added directly to MergedFiles rather than through AddFileToMerge; the cast
      // throws if the settings entry is not a FileInfo.
      this.mergeResult.MergedFiles.Add((FileInfo)this.settings.TemplatePrinterDistributorXml);
    }
    else
    {
      if (templatePDXExists)
      {
        this.mergeResult.AddFileToMerge(this.settings.TemplatePrinterDistributorXml);
      }
    }


  }
}
