/*
 * Migrates a project to a split device layout. A project document that holds a ProjectItems list
 * gets a Devices entry pointing at a new Printer1 output device, and a default PrinterDevice is
 * saved to that file in the same folder. Component configuration files lose five legacy settings,
 * which are copied onto a PrinterDistributor and saved as PrinterDistributor.constants. Both hooks
 * edit the passed XDocument in place, save side files through the XmlTypeSerializer property, and
 * always return true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using Peldevio.ApplicationFramework.Tools.Printer;
using Peldevio.ApplicationFramework.Common.AlarmDistributorServer;
using System.IO;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
   [XmlConverterVersion("1.40.327")]
   public class XmlPrinterDeviceSettingsSplitConverter : XmlConverter
   {
      #region Private Members

      private const string Object = "Object";
      private const string Name = "Name";
      private const string Devices = "Devices";
      private const string Printer1 = "Printer1";
      private const string ProjectItems = "ProjectItems";

      private XmlTypeSerializer xmlTypeSerializer;

      #endregion

      #region Properties

      /// <summary>
      /// Reading falls back lazily to XmlTypeSerializer.Instance. An assigned serializer is used by
      /// the later Save calls, and assigning null makes the next read fall back again.
      /// </summary>
      internal XmlTypeSerializer XmlTypeSerializer
      {
         get
         {
            return xmlTypeSerializer ?? (xmlTypeSerializer = XmlTypeSerializer.Instance);
         }
         set
         {
              xmlTypeSerializer = value;
            
         }
      }

      #endregion Properties

      #region Instantiation


      #endregion Instantiation
       

     

      #region XmlConverter

      /// <summary>
      /// called internally to convert a Project.
      /// </summary>
      /// <param name="folderPath">Top-level folder path to .tdbx</param>
      /// <param name="document">The converted document to be update in place</param>
      /// <returns>True means keep converting, else loop will be broken.</returns>
      protected override bool ConvertProject(string folderPath, XDocument document)
      {
         // Counts ProjectItems elements whose unqualified Type attribute is also "ProjectItems";
         // elements without a Type attribute are skipped.
         var objectAttribute = document.Descendants(XName.Get(ProjectItems))
            .Select(e => new {Object = e, Type = e.Attribute(XName.Get("Type"))}).Where(a => a.Type != null && a.Type.Value == ProjectItems).Select(oa => oa.Object).Count();

         // The document edit and the device file are produced together, so a project without such
         // an element gets neither.
         if (objectAttribute != 0)
         {
            ConvertProjectItem(document);
            ConvertConfigurationFileDevices(folderPath);
         }
         return true;
      }

      static void ConvertProjectItem(XDocument document)
      {
         var newObjectElement = new XElement(XName.Get("Object"));
         XName newXType;
         XElement devicesListObject;
         XElement devicesObject;

         // Only Type is placed in the serializer namespace; Name, IsUserDefined and FileName stay
         // unqualified.
         newXType = XName.Get("Type", Common.Constants.SerializerConstants.SerializerNamespace);
         newObjectElement.SetAttributeValue(newXType, typeof(OutputDeviceProjectItem).AssemblyQualifiedName);
         newObjectElement.SetAttributeValue(XName.Get("Name"), "Printer1");
         newObjectElement.SetAttributeValue(XName.Get("IsUserDefined"), true);
         newObjectElement.SetAttributeValue(XName.Get("FileName"), Path.ChangeExtension("Printer1", ".ddOut"));
         
         devicesListObject = new XElement(XName.Get("ListX"));
         devicesListObject.Add(newObjectElement);

         devicesObject = new XElement(XName.Get("Object"));
         devicesObject.SetAttributeValue(XName.Get("Name"), "Devices");
         devicesObject.SetAttributeValue(newXType, typeof(DeviceManagerProjectItem).AssemblyQualifiedName);
         devicesObject.Add(devicesListObject);

         // First throws InvalidOperationException if no element is named Root in no namespace; the
         // Devices object becomes its last child.
         var rootElement = document.Descendants().Where(e=>e.Name=="Root").First();
         rootElement.Add(devicesObject);


      }
      void ConvertConfigurationFileDevices(string folderPath)
      {
         string path;
         // This is the file named by the FileName attribute that ConvertProjectItem writes,
         // "Printer1.ddOut" in folderPath.
         PrinterDevice printDevice = new PrinterDevice() { Name = "Printer1" };

         path = Path.Combine(folderPath, Path.ChangeExtension("Printer1", ".ddOut"));
         XmlTypeSerializer.Save(path, printDevice);
      }


      /// <summary>
      /// called internally to convert a configuraton file.
      /// </summary>
      /// <param name="folderPath">Top-level folder path to .tdbx</param>
      /// <param name="document">The converted document to be update in place</param>
      /// <returns>True means keep converting, else loop will be broken.</returns>
      protected override bool ConvertConfigurationFile(string folderPath, XDocument document)
      {
         // Only files whose root local name contains "Component" are changed; others pass through
         // as they are.
         var isComponent = (document.Root.Name.LocalName.Contains("Component"));
         if (isComponent)
         {
            var settingsList = GetOldSettings(document);
            ConvertConfigurationFilePrinterDistributor(folderPath, settingsList);
         }

         return true;
      }
      

      private List<XElement> GetOldSettings(XDocument document)
      {
         var oldSettingsNames = new List<string>() { "MaximumIoExchangesPerSecond", "QuietLoggingEnabled", "AlarmDbError_StartUpDelay", "AlarmDbError_Interval", "AlarmDbError_Message" };
         var xElementsList = new List<XElement>();
         
         foreach (var oldSettingsName in oldSettingsNames)
         {
            // Element returns only the first direct child of the root with this name, so deeper or
            // repeated occurrences stay in the document.
            var xElement = document.Root.Element(oldSettingsName);
            if (xElement != null)
            {
               xElementsList.Add(xElement);
               // The removed element stays in the returned list, so its name and value are still
               // readable afterwards.
               xElement.Remove();
            }
         }
         
         return xElementsList;
   
      }

      void ConvertConfigurationFilePrinterDistributor(string folderPath, List<XElement> installSettingsList)
      {
         PrinterDistributor printerDistributor = new PrinterDistributor();
         var installDistributor = printerDistributor.GetType();
         foreach (var xElement in installSettingsList)
         {
            // Settings whose local name matches no public property of PrinterDistributor are
            // dropped.
            var property = installDistributor.GetProperty(xElement.Name.LocalName);
            
            if (property != null)
            {
               // The element text is converted to the property type, e.g. "5" becomes 5 for an int
               // property; text that cannot be converted throws out of this method.
               property.SetValue(printerDistributor, Convert.ChangeType(xElement.Value, property.PropertyType), null);
            }
         }
      
         // The file is saved even when no settings were found, and it then holds a
         // PrinterDistributor with its default values.
         var path = Path.Combine(folderPath, "PrinterDistributor.constants");
         
         XmlTypeSerializer.Save(path, printerDistributor);
      }

      #endregion
   }
}
