/*
 * Deserializes the list of screen IDs from XML. A missing file gives an empty array, any read or
 * parse error is rethrown as ApplicationException, and the parameterless Load uses the path from
 * ScreenIDSettings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Peldevio.ApplicationFramework.Tools.Screen
{
    public class ScreenIDXmlFileReader
    {
        private readonly ScreenIDSettings screenIdSettings;

        public ScreenIDXmlFileReader()
        {
            this.screenIdSettings = new ScreenIDSettings();
        }

        public ScreenIDXmlFileReader(ScreenIDSettings screenIdSettings)
        {
            this.screenIdSettings = screenIdSettings;
        }

        public virtual IEnumerable<ScreenIDInformation> Load(string path)
        {
            if (!File.Exists(path))
            {
                return new ScreenIDInformation[0];
            }

            try
            {
                List<ScreenIDInformation> screenIds;
                var serializer = new XmlSerializer(typeof(List<ScreenIDInformation>));

                using (TextReader textReader = new StreamReader(path))
                {
                    screenIds = (List<ScreenIDInformation>)serializer.Deserialize(textReader);
                    textReader.Close();
                }

                return screenIds;
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, so the parse failure
                // details are still available to callers.
                throw new ApplicationException("Xml file with screen IDs is invalid", e);
            }
        }

        public virtual IEnumerable<ScreenIDInformation> Load() => this.Load(this.screenIdSettings.PathToXmlFile);
    }
}
