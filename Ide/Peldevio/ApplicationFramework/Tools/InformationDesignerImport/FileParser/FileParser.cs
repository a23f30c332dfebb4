using System.Xml;
using Peldevio.ApplicationFramework.Tools.Serialization;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.FileParser
{
    using System;
    using System.IO;
    using Interfaces;
    using Report;
    using ProjectManager.ProjectExplorer;
    using Resources.Texts;
    using Core.Api.Service;

    /// <summary>
    /// Builds an XmlDocument from a text file. Lines starting with "+" open an element at a nesting
    /// level, and "name;value" lines add child fields to the element opened last.
    /// </summary>
    public class FileParser
    {
        /// <summary>
        ///     Level focused on.
        /// </summary>
        private int level = -1;
        /// <summary>
        ///     Document, which has been read out of the txt
        /// </summary>
        private XmlDocument doc;
        /// <summary>
        ///     Node, which is focused. So, new Lines in the txt should be put to this node
        /// </summary>
        private XmlNode actualNode;
        /// <summary>
        ///     Service, which provides regular expressions to check the new names of the xml-elements
        /// </summary>
        private INameCreationService NameCreationService;

        /// <summary>
        ///     Service, which provides regular expressions to check the new names of the xml-elements
        /// </summary>
        private INameCreationService nameCreationService { get {
                // The service is looked up on first use and cached, so files whose field names are
                // all valid never touch the service container.
                if (NameCreationService == null)
                    NameCreationService = ServiceContainerCF.GetService<INameCreationService>();
                return NameCreationService;
            } }
        /// <summary>
        ///     Interprets a txt-file with xml-syntax as xml
        /// </summary>
        /// <returns>
        ///     Parsed xml-document
        /// </returns>
        /// <param name="filename">
        ///     Path to file, which should be parsed
        /// </param>
        public XmlDocument ParseFile(string filename)
        {
            doc = new XmlDocument();
            actualNode = doc;
            // The file is read with the system ANSI code page, so a UTF-8 file with non-ASCII
            // characters decodes wrongly.
            var reader = new StreamReader(filename, System.Text.Encoding.Default);
            try
            {
                while (!reader.EndOfStream)
                {
                    var currentLine = reader.ReadLine();
                    HandleLine(currentLine);
                }
            }
            finally
            {
                reader.Dispose();
            }

            return doc;
        }

        /// <summary>
        ///     Writes xml-document to disc
        /// </summary>
        /// <param name="filename">
        ///     Name, under the document should be stored
        /// </param>
        public void SaveXmlDocument(string filename)
        {
            var settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "    ";

            var tw = XmlWriter.Create(filename, settings);
            try
            {
                doc.WriteTo(tw);
            }
            finally
            {
                tw.Dispose();
            }
        }

        private void HandleLine(string line)
        {
            // Trimming comes before the checks, so indented "+", "//" and blank lines are still
            // recognised.
            line = line.Trim();

            if (string.IsNullOrEmpty(line))
                return;

            if (IsComment(line))
                return;

            if (IsLevel(line))
                DoLevelWork(line);
            else
                DoLineWork(line);
        }

        private bool IsLevel(string line)
        {
            return line.StartsWith("+");
        }

        private static bool IsComment(string line)
        {
            return line.StartsWith("//");
        }

        private void DoLevelWork(string line)
        {
            var typeString = GetTypeString(line);

            // The level is the index of the last "+". For "++#type=Motor" the level is 1 and the
            // element name is "Motor".
            var newLevel = GetInDocumentPosition(line);

            var parsedNode = CreateXmlNode(typeString);

            // The parent must be found before level and actualNode change, because FindNodeInLevel
            // measures from the previous element.
            FindNodeInLevel(newLevel).AppendChild(parsedNode);

            actualNode = parsedNode;
            level = newLevel;
        }
        private XmlNode CreateXmlNode(string Name)
        {
            return doc.CreateNode(XmlNodeType.Element, Name, null);
        }

        /// <summary>
        ///     Find node in document, to which a node of the given level is appended
        /// </summary>
        /// <param name="level">level of the node to be appended</param>
        /// <returns name="node">wanted node</returns>
        private XmlNode FindNodeInLevel(int level)
        {
            // This walks up (previous level - new level + 1) parents. From a level 2 element, a
            // new level 2 goes up 1 to its parent, and a new level 0 goes up 3. A jump of more
            // than one level deeper walks up none and nests under the previous element. Walking
            // above the document root returns null and AppendChild then throws.
            var actualLevel = level - this.level;
            var node = actualNode;
            while (actualLevel++ <= 0)
            {
                node = node.ParentNode;
            }

            return node;
        }

        private static string GetTypeString(string line)
        {
            var result = line;
            var chars = new[] {'+', ' '};
            // This trims only leading and trailing '+' and spaces, and removes "#type=" wherever
            // it appears.
            return result.Trim(chars).Replace("#type=", "");
        }

        private int GetInDocumentPosition(string line)
        {
            return line.LastIndexOf("+");
        }
        /// <summary>
        ///     Handle one line
        /// </summary>
        /// <param name="line">line of the document to be parsed and checked</param>
        private void DoLineWork(string line)
        { 
            // The split stops at the first ';', so the value itself may contain ';'. "a;b;c" gives
            // the field "a" with the value "b;c".
            var parts = line.Split(new[] {';'}, 2);
            if (parts.GetLength(0) != 2)
            {
                // A line with no ';' stops the whole parse. The exception carries the line as its
                // parameter name.
                throw new ArgumentException(TextsIde.ValueLineCouldNotBeParsed, line);
            }

            var fieldName = parts[0];
            var value = parts[1];
            // A leading digit is escaped before the name is tried, because XML names cannot start
            // with a digit. "1Speed" becomes "_1Speed".
            CheckFirstCharacter(ref fieldName);
            AddFieldToNode(fieldName, value);
        }

        private void AddFieldToNode(string fieldName, string value)
        {
            XmlNode field = null;
            try
            {
                // An invalid name makes CreateNode throw. The catch retries once with the invalid
                // characters removed.
                field = doc.CreateNode(XmlNodeType.Element, fieldName, null);
            }
            catch (Exception)
            {
                var newFieldName = CheckTag(fieldName);
                // If filtering leaves an empty or still invalid name, this second CreateNode
                // throws out of the parse.
                field = doc.CreateNode(XmlNodeType.Element, newFieldName, null);
            }

            // InnerText escapes markup characters in the value, so they are stored as text and
            // never parsed as XML.
            field.InnerText = value;
            actualNode.AppendChild(field);
        }

        /// <summary>
        ///     Check tag, if it is valid, if not, adapt it
        /// </summary>
        /// <param name="tagname">original tagname</param>
        private string CheckTag(string tagname)
        {
            // The position passed to the check is the index in the original name, not in the
            // filtered one. So a character that follows a dropped one is still checked as a
            // non-first character.
            var tag = tagname;
            var actualPos = 0;
            var newTag = string.Empty;
            while (actualPos < tag.Length)
            {
                var actualChar = tag[actualPos];

                if (nameCreationService.IsValidCharacter(actualChar, actualPos))
                    newTag += actualChar;
                actualPos++;
            }

            return newTag;
        }

        private static void CheckFirstCharacter(ref string name)
        {
            // Throws on an empty name, which comes from a line beginning with ';'.
            if ('0' <= name[0] && name[0] <= '9')
                name = "_" + name;
        }
    }
}
