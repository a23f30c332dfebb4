/*
 * Holds import settings that round-trip through XML: the first row to read, a row count and a
 * mapping from column numbers to names. Save serializes the current instance to an indented file.
 * Load reads a file into a new instance and returns it without changing the instance it is called
 * on.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Peldevio.ApplicationFramework.Common.Collections;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportTemplate
    {
        #region Members

        SerializableDictionary<Int32, String> _columnMapping;
        Int32 _firstImportRow;
        Int32 _numberOfImportRows;

        #endregion


        #region Constructor

        /// <summary>
        /// XmlSerializer runs this constructor while loading, so a file that omits either row
        /// element keeps these defaults.
        /// </summary>
        public ImportTemplate()
        {
            this.FirstImportRow = 1;
            this.NumberOfImportRows = -1;
        }

        #endregion

        #region Properties

        public Int32 FirstImportRow
        {
            get { return _firstImportRow; }
            set { _firstImportRow = value; }
        }

        public Int32 NumberOfImportRows
        {
            get { return _numberOfImportRows; }
            set { _numberOfImportRows = value; }
        }

        public SerializableDictionary<Int32, String> ColumnMapping
        {
            get
            {
                // Created on first access and given the element name from ApplicationConst;
                // assigning null makes the next read create a fresh empty mapping.
                if(_columnMapping == null)
                {
                    _columnMapping = new SerializableDictionary<int, string>();
                    _columnMapping.Name = ApplicationConst.XmlTagColumnMapping;
                }
                return _columnMapping;
            }
            set { _columnMapping = value; }
        }

        #endregion

        #region Methods

        public void Save(String fileName)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            // Disposing the writer flushes and closes the file; an existing file at that path is
            // overwritten.
            using (XmlWriter xmlWriter = XmlWriter.Create(fileName, settings))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ImportTemplate));
                serializer.Serialize(xmlWriter, this);
            }
        }

        public ImportTemplate Load(String fileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Whitespace between elements is skipped, so the indentation written by Save does not
            // show up as content on reading.
            settings.IgnoreWhitespace = true;

            using (XmlReader xmlReader = XmlReader.Create(fileName, settings))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(ImportTemplate));
                return serializer.Deserialize(xmlReader) as ImportTemplate;
            }
        }

        #endregion
    }
}
