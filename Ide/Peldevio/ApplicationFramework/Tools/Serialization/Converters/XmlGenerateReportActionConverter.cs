/*
 * Rewrites serialized designer actions whose first child is named SaveReport into a
 * generate-report action with a fixed four-entry parameter block. ConvertDesigner picks out such
 * Action elements and passes each to ConvertAction. ConvertAction parses a template block and
 * fills it through SetParameterValue with values read from the old action by
 * GetGenerateReportAction and GetParameterValue. It then puts the block in place with
 * ReplaceActionParameters and renames the action info with RenameActionInfo.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml.Linq;

   using Peldevio.ApplicationFramework.Interfaces;
   using Peldevio.ApplicationFramework.Interfaces.Reporting;

   [XmlConverterVersionAttribute("2.39.2538")]
   public class XmlGenerateReportActionConverter : XmlConverter {
      /// <summary>
      /// Element, attribute and parameter names used in the serialized action XML.
      /// </summary>
      private const string NameAttribute = "Name";

      private const string ValueElement = "Value";

      private const string ObjectElement = "Object";

      private const string ActionElement = "Action";

      private const string ReportNameParameter = "reportName";

      private const string GenerateReportText = "Generate report";

      private const string SaveReportName = "SaveReport";

      private const string ParameterNameAttribute = "ParameterName";

      private const string FileDirectoryParameter = "fileDirectory";

      private const string PrimitiveValueAttribute = "primitive.value";

      private const string GenerateReportName = "GenerateReport";

      private const string ActionMethodInfoElement = "ActionMethodInfo";

      private const string ActionParameterInfoElement = "ActionParameterInfo";

      private const string GenerateReportActionParameter = "generateReportAction";

      private const string ActionParameterInfoTemplate =
         @"<ActionParameterInfo xmlns:d1p1=""urn:Peldevio.ApplicationFramework.Serializer""> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""0"" ParameterName=""generateReportAction"" ParameterTypeString=""Peldevio.ApplicationFramework.Interfaces.Reporting.GenerateReportAction, InterfacesCF, Version=2.39.2536.0, Culture=neutral, PublicKeyToken=null"" TagName="""">  <Value>   <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value=""Print"" />  </Value> </Object> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""1"" ParameterName=""reportName"" ParameterTypeString=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" TagName="""">  <Value>   <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value=""Report1"" />  </Value> </Object> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""2"" ParameterName=""fileDirectory"" ParameterTypeString=""Peldevio.ApplicationFramework.Interfaces.FileDirectory, InterfacesCF, Version=2.39.2536.0, Culture=neutral, PublicKeyToken=null"" TagName="""">  <Value>     <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value=""ProjectFiles"" />  </Value> </Object> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""3"" ParameterName=""destinationPath"" ParameterTypeString=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" TagName="""">  <Value>     <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value="""" />  </Value> </Object></ActionParameterInfo>";

      /// <summary>
      /// Visits every Action element under the root and converts those whose first child element
      /// has Name="SaveReport". Returns true when at least one was converted. An Action with no
      /// child elements makes First throw InvalidOperationException.
      /// </summary>
      protected override bool ConvertDesigner(string folderPath, XDocument document) {
         var mode = false;

         foreach(XElement element in document.Root.Descendants("Action")) {
            XElement child = element.Elements().First();

            XAttribute nameAttribute = child.Attribute("Name");
            if(nameAttribute != null) {
               if(nameAttribute.Value == "SaveReport") {
                  this.ConvertAction(element);
                  mode = true;
               }
            }
         }

         return mode;
      }

      private void ConvertAction(XElement generateReportAction) {
         string filePath = null, destinationPath = null, reportAction = null;

         // Fresh block of four ActionParameterInfo entries at positions 0 to 3:
         // generateReportAction Print, reportName Report1, fileDirectory ProjectFiles,
         // destinationPath empty. The calls below overwrite every entry but reportName, which
         // keeps Report1.
         XElement actionParameterInfoElement =
            XElement.Parse(
               @"<ActionParameterInfo xmlns:d1p1=""urn:Peldevio.ApplicationFramework.Serializer""> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""0"" ParameterName=""generateReportAction"" ParameterTypeString=""Peldevio.ApplicationFramework.Interfaces.Reporting.GenerateReportAction, InterfacesCF, Version=2.39.2536.0, Culture=neutral, PublicKeyToken=null"" TagName="""">  <Value>   <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value=""Print"" />  </Value> </Object> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""1"" ParameterName=""reportName"" ParameterTypeString=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" TagName="""">  <Value>   <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value=""Report1"" />  </Value> </Object> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""2"" ParameterName=""fileDirectory"" ParameterTypeString=""Peldevio.ApplicationFramework.Interfaces.FileDirectory, InterfacesCF, Version=2.39.2536.0, Culture=neutral, PublicKeyToken=null"" TagName="""">  <Value>     <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value=""ProjectFiles"" />  </Value> </Object> <Object d1p1:type=""Peldevio.ApplicationFramework.Tools.Action.ActionParameterInfo, Tools, Version=2.39.2533.0, Culture=neutral, PublicKeyToken=null"" Position=""3"" ParameterName=""destinationPath"" ParameterTypeString=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" TagName="""">  <Value>     <Object d1p1:type=""System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" primitive.value="""" />  </Value> </Object></ActionParameterInfo>");

         // Print or Save, written into the position 0 entry.
         reportAction = this.GetGenerateReportAction(generateReportAction);
         this.SetParameterValue(actionParameterInfoElement, GenerateReportActionParameter, reportAction);

         // Empty when the old action has no destinationPath parameter, which leaves the template's
         // empty value.
         destinationPath = this.GetParameterValue(generateReportAction, "destinationPath");
         this.SetParameterValue(actionParameterInfoElement, "destinationPath", destinationPath);

         filePath = this.GetParameterValue(generateReportAction, FileDirectoryParameter);

         // An absent or empty fileDirectory falls back to the ProjectFiles member name, the same
         // text the template holds, so this entry is never written empty.
         if(string.IsNullOrEmpty(filePath)) {
            FileDirectory defaultFileDirectory = FileDirectory.ProjectFiles;
            filePath = defaultFileDirectory.ToString();
         }
         this.SetParameterValue(actionParameterInfoElement, FileDirectoryParameter, filePath);

         // Replacement and renaming come last, after every value has been read from the old
         // action's subtree, because the replacement removes an Object subtree from it.
         this.ReplaceActionParameters(generateReportAction, actionParameterInfoElement);
         this.RenameActionInfo(generateReportAction);
      }

      /// <summary>
      /// Sets Name on the first element below the first ActionInfo descendant to
      /// generateReportAction. First throws InvalidOperationException when either sequence is
      /// empty; a null action changes nothing.
      /// </summary>
      private void RenameActionInfo(XElement generateReportAction) {
         XAttribute attribute = null;

         if(generateReportAction != null) {
            IEnumerable<XElement> descendants = generateReportAction.Descendants("ActionInfo");
            if(descendants != null) {
               XElement item = descendants.First<XElement>();
               if(item != null) {
                  IEnumerable<XElement> reportActionInfoList = item.Descendants();
                  if(reportActionInfoList != null) {
                     XElement reportActionInfo = reportActionInfoList.First<XElement>();
                     if(reportActionInfo != null) {
                        attribute = reportActionInfo.Attribute("Name");
                     }
                  }
               }
            }
         }

         if(attribute != null) {
            attribute.Value = "generateReportAction";
         }
      }

      /// <summary>
      /// Removes the first Object descendant of the action in document order and appends the new
      /// parameter block as the last child of that element's former parent. The parent is read
      /// before Remove, since a removed element has no parent.
      /// </summary>
      private void ReplaceActionParameters(XElement generateReportAction, XElement newAction) {

         XElement objectElement = generateReportAction.Descendants("Object").First().Parent;
         XElement remove = generateReportAction.Descendants("Object").First();
         remove.Remove();
         // newAction was parsed here and has no parent, so Add inserts this very element rather
         // than a copy, and the next line acts on the inserted node.
         objectElement.Add(newAction);

         // Strips the block's own xmlns:d1p1 declaration. The d1p1:type attributes inside keep
         // their namespace, so on saving their prefix comes from an ancestor declaring the same
         // namespace or is generated.
         newAction.RemoveAttributes();

      }

      /// <summary>
      /// Looks only at direct Object children of the block and sets primitive.value under
      /// Value/Object of the first whose ParameterName equals parameterName. Later matches are
      /// untouched, and an unknown name changes nothing. value must not be null, since the
      /// XAttribute.Value setter rejects null; every value ConvertAction passes is non-null.
      /// </summary>
      private void SetParameterValue(XElement actionParameterInfo, string parameterName, string value) {
         IEnumerable<XElement> parameterInfoElementList = actionParameterInfo.Elements(ObjectElement);

         foreach(var parameterInfoElement in parameterInfoElementList) {
            string stringValue = null;
            if(parameterInfoElement != null) {
               XAttribute nameAttribute = parameterInfoElement.Attribute(ParameterNameAttribute);
               if(nameAttribute != null) {
                  stringValue = nameAttribute.Value;
               }
            }

            if(stringValue == parameterName) {
               // Element returns null for a missing child, so an entry without Value/Object would
               // throw here; the template has both in each entry.
               XElement primitiveValueElement = parameterInfoElement.Element(ValueElement).Element(ObjectElement);
               XAttribute primitiveValueAttribute = primitiveValueElement.Attribute(PrimitiveValueAttribute);
               primitiveValueAttribute.Value = value;

               return;
            }
         }

      }

      /// <summary>
      /// Reads filePath from the first child of the first ReportActionInfo descendant. "SaveReport"
      /// maps to Save; anything else, including a missing attribute, maps to Print. First throws if
      /// ReportActionInfo is absent or has no child element.
      /// </summary>
      private string GetGenerateReportAction(XElement generateReportAction) {
         string actionName = null;

         if(generateReportAction != null) {
            XElement itemInfoElement = generateReportAction.Descendants("ReportActionInfo").First();
            if(itemInfoElement != null) {
               XElement actionInfoElement = itemInfoElement.Elements().First();
               if(actionInfoElement != null) {
                  XAttribute actionAttribute = actionInfoElement.Attribute("filePath");
                  if(actionAttribute != null) {
                     actionName = actionAttribute.Value;
                  }
               }
            }
         }

         GenerateReportAction reportAction = GenerateReportAction.Print;
         if(actionName == SaveReportName) {
            reportAction = GenerateReportAction.Save;
         }

         // The enum member's name, e.g. "Save", becomes the primitive.value text.
         return reportAction.ToString();
      }

      /// <summary>
      /// Scans the child elements of every ParameterInfo descendant for the first whose Name equals
      /// actionParameter, then reads primitive.value from that entry's first grandchild. Example: a
      /// match whose grandchild has primitive.value="out" yields "out"; with the attribute missing
      /// it yields "". No match also yields "", never null.
      /// </summary>
      private string GetParameterValue(XElement generateReportAction, string actionParameter) {
         string c;

         IEnumerable<XElement> parameterInfoElementList = generateReportAction.Descendants("ParameterInfo").Elements();

         foreach(var parameterInfoElement in parameterInfoElementList) {
            string stringValue = null;
            if(parameterInfoElement != null) {
               XAttribute nameAttribute = parameterInfoElement.Attribute("Name");
               if(nameAttribute != null) {
                  stringValue = nameAttribute.Value;
               }
            }

            if(stringValue == actionParameter) {
               // First throws if the matching entry lacks a child or grandchild element.
               XElement convertedParameterInfo = ( parameterInfoElement != null ) ? parameterInfoElement.Elements().First().Elements().First() : null;
               if(convertedParameterInfo != null) {
                  XAttribute destinationPathAttribute = convertedParameterInfo.Attribute("primitive.value");
                  if(destinationPathAttribute != null) {
                     c = destinationPathAttribute.Value;
                  } else {
                     c = null;
                  }
               } else {
                  c = null;
               }
               // The first match ends the search, even when its value is empty.
               return c ?? string.Empty;
            }
         }

         return string.Empty;
      }
   }
}
