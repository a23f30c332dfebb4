using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Reads lists of ignored extensions and file names from an XML file in the configurations
    /// folder. Call LoadList to fill the lists.
    /// </summary>
    public class BlacklistXmlReader
    {
        private readonly List<string> ignoreExtensions;
        private readonly List<string> ignoreFiles;
        private readonly string configurationFilename;
        private bool makeEntryLowerCase;

        public BlacklistXmlReader(string configurationFilename, bool makeEntryLowerCase)
            : this(configurationFilename)
        {
            // This runs after the chained constructor, so it overrides the default of true.
            this.makeEntryLowerCase = makeEntryLowerCase;
        }

        public BlacklistXmlReader(string configurationFilename)
        {
            this.configurationFilename = configurationFilename;
            ignoreExtensions = new List<string>();
            // Entries are lower-cased by default, so callers should compare against lower-case
            // text.
            makeEntryLowerCase = true;
            ignoreFiles = new List<string>();
        }

        public bool MakeEntryLowerCase { get { return makeEntryLowerCase; } set { makeEntryLowerCase = value; } }

        public List<string> IgnoreExtensions { get { return ignoreExtensions; } }

        public List<string> IgnoreFiles { get { return ignoreFiles; } }

        /// <summary>
        /// Adds the extension in entry to the list.
        /// </summary>
        /// <param name="list">Specifies the list to add to.</param>
        /// <param name="entry">the extension string.</param>
        private void AddEntry(List<string> list, string entry)
        {
            if (MakeEntryLowerCase)
            {
                // The invariant culture keeps the lowering independent of the user's locale.
                list.Add(entry.ToLower(CultureInfo.InvariantCulture));
            }
            else
            {
                list.Add(entry);
            }
        }

        public void LoadList()
        {
            string filename = Path.Combine(PeldevioApplication.ConfigurationsPath, configurationFilename);
            // A missing file is not an error; the lists simply stay as they are.
            if (!File.Exists(filename))
            {
                return;
            }

            using (var reader = File.OpenRead(filename))
            {
                XmlReader xmlReader = XmlReader.Create(reader);

                // Repeated calls append again, so entries may be duplicated. ReadElementString
                // moves the reader past the element, and the loop examines that node without another Read.
                // Element content that is not plain text throws XmlException.
                bool readNext = true;
                while (!readNext || xmlReader.Read())
                {
                    readNext = true;
                    if (xmlReader.Name == Resources.IgnoreExtensionsTag)
                    {
                        AddEntry(ignoreExtensions, xmlReader.ReadElementString());
                        readNext = false;
                    }
                    else if (xmlReader.Name == Resources.IgnoreFilesTag)
                    {
                        AddEntry(ignoreFiles, xmlReader.ReadElementString());
                        readNext = false;
                    }
                }
            }
        }
    }
}
