/*
 * Merges an extension address book into a template address book, or prepares the extension alone
 * when no template exists, and returns the files the caller should merge. Execute picks a branch
 * from which of the two address book designer files exist. In the merge branch, extension contacts
 * are renumbered above the template's last used id, matching contact references in the extension
 * alarm distributor routes are rewritten, and the contacts are appended to the template XML. All
 * document access goes through the injected extractors, and the settings supply each file's Path
 * and its loaded XmlFile document.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor.Extractors;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System.Xml.Linq;

[ExportMergeCommand(typeof(IMergeCommand), typeof(AddressBookMergeCommand), typeof(IAlarmDistributorCommand))]
internal class AddressBookMergeCommand : IAlarmDistributorCommand
{
  private readonly IAlarmDistributorXmlExtractor alarmDistributorXmlExtractor;

  private readonly IAddressBookPeldevioExtractor addressBookPeldevioExtractor;

  private readonly IAddressBookXmlExtractor addressBookXmlExtractor;

  private readonly IAlarmDistributorSettings settings;

  private readonly IFileInfoFactory fileInfoFactory;

  /// <summary>
  /// Created once per command instance, so calling Execute again adds files to the same result.
  /// </summary>
  private readonly MergeResult mergeResult;

  [ImportingConstructor]
  public AddressBookMergeCommand(IAddressBookPeldevioExtractor addressBookPeldevioExtractor, IAddressBookXmlExtractor addressBookXmlExtractor, IAlarmDistributorXmlExtractor alarmDistributorXmlExtractor, IAlarmDistributorSettings settings, IFileInfoFactory fileInfoFactory)
  {
    this.addressBookPeldevioExtractor = addressBookPeldevioExtractor;
    this.settings = settings;
    this.fileInfoFactory = fileInfoFactory;
    this.mergeResult = new MergeResult();
    this.alarmDistributorXmlExtractor = alarmDistributorXmlExtractor;
    this.addressBookXmlExtractor = addressBookXmlExtractor;
  }

  public MergeResult Execute()
  {
    var templateExists = fileInfoFactory.Exists(settings.TemplateAddressBookPeldevio.Path);
    var extensionExists = fileInfoFactory.Exists(settings.ExtensionAddressBookPeldevio.Path);

    // If neither file exists, or only the template does, no file is added and the result stays as
    // it was.
    if (templateExists && extensionExists)
    {
      this.AddIdsToTemplate();
      this.mergeResult.AddFileToMerge(this.settings.TemplateAddressBookPeldevio);
      this.mergeResult.AddFileToMerge(this.settings.TemplateAddressBookXml);
    }
    else if (extensionExists)
    {
      // Template-owned contacts are removed from the extension first, so the check below only sees
      // contacts the extension itself adds.
      this.addressBookXmlExtractor.RemoveTemplateContacts(this.settings.ExtensionAddressBookXml.XmlFile);


      // The extension is queued if any contacts remain, or if its alarm distributor XML has
      // extension routes even when no contacts remain.
      if (this.addressBookXmlExtractor.GetContacts(this.settings.ExtensionAddressBookXml.XmlFile).Any() || this.alarmDistributorXmlExtractor.GetExtensionRoutes(this.settings.ExtensionAlarmDistributorXml.XmlFile).Any())
      {
        this.addressBookPeldevioExtractor.SetDesignerGuidToExtension(this.settings.ExtensionAddressBookPeldevio.XmlFile);

        this.mergeResult.AddFileToMerge(this.settings.ExtensionAddressBookPeldevio);
        this.mergeResult.AddFileToMerge(this.settings.ExtensionAddressBookXml);
      }

    }

    return this.mergeResult;
  }

  private void AddIdsToTemplate()
  {
    var extensionContacts = this.addressBookXmlExtractor.GetExtensionContacts(this.settings.ExtensionAddressBookXml.XmlFile).ToArray();
    var extensionRoutes = this.alarmDistributorXmlExtractor.GetRouteContactAttributes(this.settings.ExtensionAlarmDistributorXml.XmlFile).ToArray();
    // Tracks route attributes already rewritten so that a later contact cannot rewrite them again.
    // For example, if contact id 1 becomes 11 and another extension contact has id 11, the route
    // just set to 11 is skipped.
    var remappedRoutes = new HashSet<XAttribute>();

    // Numbering continues after the template's last used id: a last used id of 10 with two
    // extension contacts gives ids 11 and 12.
    var freeContactId = this.addressBookPeldevioExtractor.GetLastUsedContactId(this.settings.TemplateAddressBookPeldevio.XmlFile) + 1;


    for (int i = 0; i < extensionContacts.Length; i++)
    {
      var contact = extensionContacts[i];
      var idElement = this.addressBookXmlExtractor.GetIdElement(contact);

      // Contacts without an Id element get no new id and touch no route, but they are still
      // appended to the template below.
      if (idElement != null)
      {
        foreach (var route in extensionRoutes)
        {
          if (route != null)
          {

            // This is a plain string comparison, so "05" and "5" do not match.
            if (route.Value.Equals(idElement.Value) && !remappedRoutes.Contains(route))
            {

              // The route attribute belongs to the extension alarm distributor document, so that
              // document now refers to the new contact id.
              route.Value = freeContactId.ToString(CultureInfo.InvariantCulture);
              remappedRoutes.Add(route);
            }
          }
        }
        idElement.Value = freeContactId.ToString(CultureInfo.InvariantCulture);
        freeContactId++;
      }
    }
    // freeContactId is one past the last id handed out, so subtracting 1 stores 12 after assigning
    // 11 and 12. With no extension contacts, the value that was read is written back.
    this.addressBookPeldevioExtractor.SetLastUsedContactId(settings.TemplateAddressBookPeldevio.XmlFile, freeContactId - 1);
    this.addressBookXmlExtractor.AddContacts(settings.TemplateAddressBookXml.XmlFile, extensionContacts);
  }
}
