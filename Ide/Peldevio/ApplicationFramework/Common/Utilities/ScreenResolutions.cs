using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using Peldevio.ApplicationFramework.Common.Configurations;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Manage all ScreenResolutions defined in ScreenResolutions.xml
    /// </summary>
    public class ScreenResolutions
    {
        #region Public static methods

        /// <summary>
        /// Instance
        /// </summary>
        public static ScreenResolutions Instance
        {
            get
            {
                // Not thread-safe: two first calls at the same time can each build and load their
                // own instance.
                if (screenResolutions == null)
                {
                    screenResolutions = new ScreenResolutions();
                }
                return screenResolutions;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets screen resolution list 
        /// </summary>
        public IList<ScreenResolution> ScreenResolutionList { get { return screenResolutionList; } }
        
        #endregion

        # region Private fields

        private static ScreenResolutions screenResolutions;
        private IList<ScreenResolution> screenResolutionList;

        # endregion

        # region Constructor

        private ScreenResolutions()
        {
            ReadResolutionListFromResourceFile();
        }

        # endregion

        #region Private method
       
        private void ReadResolutionListFromResourceFile()
        {
           
            var assembly = Assembly.GetExecutingAssembly();
            string path = ConfigurationUtility.GetStandardNamespace();
            // The path from configuration is used as a manifest resource name in this assembly; if
            // it names no resource the stream is null and XmlDocument.Load fails.
            var resolutionStream = assembly.GetManifestResourceStream(path);
            try
            {
                var screeenResolutionXmlDocument = GetXmlDocumentFromStream(resolutionStream);
                screenResolutionList = GetScreenResolutionListFromXmlDocument(screeenResolutionXmlDocument);
            }
            finally
            {
                if (resolutionStream != null)
                {
                    resolutionStream.Dispose();
                }

            }
           
        }

        private XmlDocument GetXmlDocumentFromStream(Stream stream)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(stream);

            return xmlDoc;
        }

        private IList<ScreenResolution> GetScreenResolutionListFromXmlDocument(XmlDocument document)
        {
            var screenResolutionDefineList = new List<ScreenResolution>();
            foreach (XmlNode resolutionNode in document.GetElementsByTagName("Resolution"))
            {
                // A Resolution element missing Width or Height throws NullReferenceException, and
                // non-integer text throws FormatException, aborting the whole load.
                string width = resolutionNode.Attributes["Width"].Value;
                string height = resolutionNode.Attributes["Height"].Value;
                // The list keeps the file's order; it is only sorted after a lookup adds a new
                // size.
                var screenResolution = new ScreenResolution(
                    int.Parse(width),
                    int.Parse(height));
                screenResolutionDefineList.Add(screenResolution);
            }

            return screenResolutionDefineList;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Find the screen resolution which has the size same as "size".  If the size is not in the screen resolution list, will return itself.
        /// </summary>
        /// <param name="size">the size of screen resolution that want to be found</param>
        /// <returns>匹配的 ScreenResolution </returns>
        public ScreenResolution ScreenResolution(System.Drawing.Size size)
        {
            return ScreenResolution(new Size(size.Width, size.Height));
        }

        /// <summary>
        /// Find the screen resolution which has the size same as "size".  If the size is not in the screen resolution list, will return itself.
        /// </summary>
        /// <param name="size">the size of screen resolution that want to be found</param>
        /// <returns>匹配的 ScreenResolution </returns>
        public ScreenResolution ScreenResolution(Size size)
        {
            foreach (var resolution in ScreenResolutionList)
            {
                // Exact double equality is used, so only whole-number sizes such as those from the
                // file match reliably.
                if (resolution.Width == size.Width && resolution.Height == size.Height)
                {
                    return resolution;
                }
            }
            // A size not yet listed is added to the shared list permanently, and the list is
            // re-sorted with CompareTo.
            var screenResolution = new ScreenResolution(size.Width, size.Height);
            ScreenResolutionList.Add(screenResolution);
            (ScreenResolutionList as List<ScreenResolution>).Sort();
            return screenResolution;
        }

        #endregion
    }
}
