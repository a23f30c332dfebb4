/*
 * Supplies numeric keyboard layouts to the IDE from XML resources embedded in this assembly. On
 * the first read of KeyboardLayouts, it copies every resource named "Keyboards.*.xml" to a
 * Keyboards folder under the user's Documents, company and product family. It then parses each
 * copied file and keeps only the numeric layouts. The folder path and the layout list are both
 * built once and cached in fields, so later reads touch neither the disk nor the resources. System
 * default layouts come from the base helper's own list, not from these copied files.
 */
namespace Peldevio.ApplicationFramework.CustomerExtensions.BraroTix.Keyboard
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using Core.Api.DI.PlatformFactory;
    using Core.Api.Service;

    using Peldevio.ApplicationFramework.Common.Keyboard;
    using global::Core.Utilities.Assertion;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Registered for design time only, and only when the MeltaTraKeyBoard feature applies, so these
    /// layouts never take part at runtime.
    /// </summary>
    [PlatformFactory(typeof(BraroTixKeyboardHelperIDE), typeof(IKeyboardHelper), typeof(MeltaTraKeyBoardFeature), 1)]
    [PlatformFactoryDesignTimeUsageAttribute]
    public class BraroTixKeyboardHelperIDE : KeyboardHelperIDE
    {
        // This KeyboardHelper inherits form KeyBoardHelper IDE and not Runtime because numerical keyboards in this extension will only be available in IDE
        // and not at runtime and manual copying of these numerical keyboard files at runtime is not required.

        #region Fields

        private IList<IKeyboardLayoutInfo> keyboardLayouts;
        private string keyboardLayoutsFolderPath;

        #endregion

        #region Properties

        /// <summary>
        /// Rebuilt from the brand service on every read and used as a relative
        /// "Company\ProductFamily" segment of the folder path.
        /// </summary>
        private string ProductFamilyName
        {
            get
            {
                var brandService = ServiceContainerCF.GetService<IBrandService>();
                return string.Format("{0}\\{1}", brandService.CompanyName, brandService.ProductFamilyName);
            }
        }

        private string KeyboardLayoutsFolder
        {
            get
            {
                // The folder is resolved and created on first access; if creation throws, the
                // field stays empty and the next access tries again.
                if (string.IsNullOrEmpty(this.keyboardLayoutsFolderPath))
                {
                    this.keyboardLayoutsFolderPath = this.CreateCustomerKeyboardLayoutsFolder();                  
                }

                return this.keyboardLayoutsFolderPath;
            }
        }

        #endregion

        #region Properties: KeyboardHelperBase Overrides

        protected override IEnumerable<IKeyboardLayoutInfo> KeyboardLayouts
        {
            get
            {
                // Once built, the list is returned as is, even when it is empty, so the resources
                // are copied only once per helper instance.
                if (this.keyboardLayouts != null)
                {
                    return this.keyboardLayouts;
                }

                this.keyboardLayouts = new List<IKeyboardLayoutInfo>();
                var assembly = Assembly.GetExecutingAssembly();

                // For example, "Keyboards.Numeric.xml" passes this filter and is written to disk
                // as "Numeric.xml".
                foreach (var resource in assembly.GetManifestResourceNames().Where(resourceName => resourceName.StartsWith(@"Keyboards.") && resourceName.EndsWith(@".xml")))
                {
                    using (var zipStream = assembly.GetManifestResourceStream(resource))
                    {
                        var unzippedFilePath = Path.Combine(this.KeyboardLayoutsFolder, this.GetResourceName(resource));
                        // Each layout file must be fully written before ExtractKeyboardFiles
                        // parses it from that path.
                        CopyAndExtractKeyboardLayouts(zipStream, unzippedFilePath);
                        this.ExtractKeyboardFiles(unzippedFilePath);
                    }
                }

                return this.keyboardLayouts;
            }
        }

        protected override string GetKeyboardLayoutsFolderPath()
        {
            return this.KeyboardLayoutsFolder;
        }

        protected override IEnumerable<IKeyboardLayoutInfo> SystemDefaultKeyboardLayouts
        {
            get
            {
                // Reads base.KeyboardLayouts rather than this override, so defaults are taken from
                // the base helper and never from the copied resources.
                return base.KeyboardLayouts.Where(x => x.IsSystemDefault).ToList();
            }
        }
        
        #endregion

        #region Methods

        private static void CopyAndExtractKeyboardLayouts(Stream zipStream, string unzippedFilePath)
        {
            // The resource is read whole as text and written unchanged, overwriting any existing
            // file because append is false.
            var unzippedFileData = new StreamReader(zipStream).ReadToEnd();
            using (TextWriter tw = new StreamWriter(unzippedFilePath, false))
            {
                tw.Write(unzippedFileData);
                tw.Close();
            }
        }

        private void ExtractKeyboardFiles(string xmlFilePath)
        {
            IKeyboardLayoutInfo keyboardLayoutInfo = KeyboardLayoutInfo.ParseFile(xmlFilePath);
            // A file that fails to parse, or whose layout is not numeric, is left on disk but not
            // added to the list.
            if (keyboardLayoutInfo == null || !keyboardLayoutInfo.IsNumeric)
            {
                return;
            }

            this.keyboardLayouts.Add(keyboardLayoutInfo);
        }

        private string CreateCustomerKeyboardLayoutsFolder()
        {
            // Gives, for example, Documents\Company\Family\Keyboards.
            var keyboardLayoutsFolderPath
                = Path.Combine(
                    string.Format(
                        "{0}\\{1}",
                        Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                        this.ProductFamilyName),
                    "Keyboards");

            // An existing folder is reused as is; only a missing one is created.
            if (Directory.Exists(keyboardLayoutsFolderPath))
            {
                return keyboardLayoutsFolderPath;
            }

            try
            {
                Directory.CreateDirectory(keyboardLayoutsFolderPath);
                return keyboardLayoutsFolderPath;
            }
            catch (Exception exception)
            {
                throw new Exception("Custom keyboard folder not found", exception.InnerException);
            }
        }

        private string GetResourceName(string resourceName)
        {
            Assert.IsNotNullOrEmpty(resourceName, "Invalid output parameter !");
            // The second-to-last dot segment becomes the file name: "Keyboards.Sub.Num.xml" splits
            // into four parts and yields "Num.xml".
            var nameParts = resourceName.Split('.');
            // "Keyboards.xml" passes the resource filter but splits into only two parts, so it
            // fails this assertion.
            Assert.IsTrue(nameParts.Length > 2, "resourceName is not valid !");
            return string.Format("{0}.{1}", nameParts[nameParts.Length - 2], "xml");
        }

        #endregion
    }
}
