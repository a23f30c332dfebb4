/*
 * Copies a project's timestamp setting into a designer document. The first root-level Object whose
 * type is DataSourceContainer carries an attribute containing "UseTimestamps" whose value is a key
 * in Project.constants. The boolean stored under that key is written to the object's
 * TimestampForValue attribute. ConvertDesigner returns true only when that attribute is written; a
 * missing object, attribute or key gives false and leaves the document unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
   [XmlConverterVersion("1.21.47")]
   public class XmlTagsToControllerRunTimeSettingsConverter : XamlConverter
   {
      protected override bool ConvertDesigner(string folderPath, XDocument document)
      {
         const string opcTagBrowserSeriralizableObject = "Object";
 
         // StartsWith also matches assembly-qualified type names that begin with the
         // DataSourceContainer full name.
         var opcTagBrowserControlApplication = document.Root.Elements(opcTagBrowserSeriralizableObject)
            .Select(e => new {Object = e, Type = e.Attribute(XmlConverterManager.TypeAttributeName).Value})
            .Where(ot => ot.Type.StartsWith(typeof(DataSourceContainer).FullName))
            .Select(ot => ot.Object).FirstOrDefault();

         if (opcTagBrowserControlApplication == null)
         {
            return false;
         }

         var timeStampsUsed = opcTagBrowserControlApplication.Attributes().Where(a => a.Name.ToString().Contains("UseTimestamps")).FirstOrDefault();
         if (timeStampsUsed == null)
         {
            return false;
         }
         
         var timeStampsSettings = GetProjectDatabaseTimeStampsSettings(folderPath);
         bool useTimeStamps;
         if (timeStampsSettings.TryGetValue(timeStampsUsed.Value, out useTimeStamps ))
         {
            // bool.ToString writes "True" or "False".
            opcTagBrowserControlApplication.SetAttributeValue("TimestampForValue", useTimeStamps.ToString());
            return true;
         }

         return false;
      }

      private Dictionary<string, bool> GetProjectDatabaseTimeStampsSettings(string folderPath)
      {
         var dictionary = new Dictionary<string, bool>();
         const string constants = "Project.constants";
         var path = Path.Combine(folderPath, constants);
         // Without Project.constants every lookup misses, so ConvertDesigner returns false.
         if (File.Exists(path) == false)
         {
            return dictionary;
         }
         var xDocumentConstants = XDocument.Load(path);
         const string adding = "add";
         
         // Each add element's key and value attributes become one entry; a repeated key makes
         // Dictionary.Add throw ArgumentException.
         foreach (var element in xDocumentConstants.Descendants(adding).Select(e => new { Name = e.Attribute("key").Value, Value = e.Attribute("value").Value }))
         {
            bool value = true;
            try
            {
               // Text that Boolean.Parse rejects, such as "yes", leaves the value at true.
               value = Boolean.Parse(element.Value);
            }
            catch (FormatException)
            {
            }
            dictionary.Add(element.Name, value);
         }
         return dictionary;
      }

   
   }
}
