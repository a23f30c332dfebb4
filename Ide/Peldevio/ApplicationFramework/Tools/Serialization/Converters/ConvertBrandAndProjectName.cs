/*
 * Rewrites the product name or driver initialization string in a project's controller XML files so
 * they match the controllers the controller manager service knows. FindControllersToConvert must
 * run first: it reads each controller file of a project and adds the paths that need changes to
 * ControllersToConvert. Convert then loads each queued path, looks up the controller by the file's
 * product name, and writes the new attribute value back into the same file. Because the public
 * constructor starts with an empty list, calling Convert without a prior search changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Converter to correct the brand and product names of controllers
    /// </summary>
    public class ConvertBrandAndProjectName : ControllerConverterBase
    {
        #region Constructors

        /// <summary>
        /// The service is only reached through its Value property, inside the two methods.
        /// </summary>
        public ConvertBrandAndProjectName()
            : this(ServiceContainerCF.GetServiceLazy<IControllerManagerServiceCF>(), new List<string>())
        {
        }


        private ConvertBrandAndProjectName(ILazy<IControllerManagerServiceCF> exportedControllerManagerService, List<string> controllersToConvert)
            : base(exportedControllerManagerService)
        {
            ControllersToConvert = controllersToConvert;
        }

        #endregion


        #region Methods

        /// <inheritdoc />
        public override void Convert()
        {
            foreach (var controllerPath in ControllersToConvert)
            {
                // PreserveWhitespace keeps the file's layout, so the saved file differs only in
                // the rewritten attribute.
                var controllerDoc = XDocument.Load(controllerPath, LoadOptions.PreserveWhitespace);
                var driverFileInfo = new DriverFileInfo(controllerPath);
                var driverFormat = driverFileInfo.DriverFormat;
                var oldProductName = driverFileInfo.ProductName;
                // A null lookup leaves the file untouched and unsaved.
                var controllerProtocol = m_ControllerService.Value.GetControllerFromCorrespondingProductName(oldProductName);

                if (controllerProtocol != null)
                {
                    var newInitString = controllerProtocol.DriverInitializationString;
                    // Only one of the two branches can run for a given file, because driverFormat
                    // holds one value, so each file is saved at most once.
                    if (driverFormat == DriverFormat.FBWS)
                    {
                        // For a GEN2 controller, the init string's file name, without ".json",
                        // takes the place of the old product name inside the brand name. For
                        // example, init string "dir\abc.json" gives "abc", and brand "Maker old"
                        // with old product "old" becomes "Maker abc". Any other controller uses
                        // its ProgId.
                        var newProductName = controllerProtocol.DriverFormat == DriverFormat.GEN2
                                                 ? driverFileInfo.BrandName.ReplaceCaseInsensitive(oldProductName,
                                                                                                   System.IO.Path.GetFileName(newInitString).ReplaceCaseInsensitive(".json", ""))
                                                 : controllerProtocol.ProgId;
                        SetAttributeValue(controllerDoc, Controller.ProductName, newProductName);
                        controllerDoc.Save(controllerPath);
                    }

                    if (driverFormat == DriverFormat.GEN2)
                    {
                        // GEN2 files keep their product name, and only the init string is
                        // refreshed.
                        SetAttributeValue(controllerDoc, Controller.DriverInitializationString, newInitString);
                        controllerDoc.Save(controllerPath);
                    }
                }
            }
        }


        /// <inheritdoc />
        public void FindControllersToConvert(string projectPath, XDocument projectDocument)
        {
            var driverControllerFileNames = GetProjectControllerFiles(System.IO.Path.GetDirectoryName(projectPath), projectDocument.Document);
            for (var i = 0; i < driverControllerFileNames.Length; i++)
            {
                var driverControllerFileName = driverControllerFileNames[i];
                var controllerDoc = XDocument.Load(driverControllerFileName);
                DriverFormat driverFormat;

                // The parse result is ignored. On failure, driverFormat keeps the enum's default
                // value, and the file is skipped unless that value happens to be FBWS or GEN2.
                Enum.TryParse(GetAttributeValue(controllerDoc, Controller.DriverFormat), out driverFormat);
                if (driverFormat == DriverFormat.FBWS)
                {
                    // Only the text before the first '_' is used, then the Continuous constant is
                    // replaced by the cultures separator. For example, "Abc_2" is looked up as
                    // "Abc" after that replacement.
                    var productName = GetAttributeValue(controllerDoc, Controller.ProductName).Split(new[] { '_' })[0]
                                                                                               .ReplaceCaseInsensitive(CultureConstants.Continuous, CultureConstants.CulturesSeparator);
                    var driverControllerItem = m_ControllerService.Value.GetControllerFromCorrespondingProductName(productName);

                    if (driverControllerItem == null)
                    {
                        continue;
                    }

                    var oldInitString = driverControllerItem.DriverInitializationString;
                    var oldProductName = driverControllerItem.ProgId;

                    // The file is queued only when the service knows the ProgId as a protocol or
                    // the init string as a GEN2 controller.
                    if ((m_ControllerService.Value.GetControllersProtocol(oldProductName) == null)
                        && (m_ControllerService.Value.GetGEN2Controller(oldInitString) == null))
                    {
                        continue;
                    }

                    ControllersToConvert.Add(driverControllerFileName);
                    continue;
                }

                if (driverFormat == DriverFormat.GEN2)
                {
                    var brandName = GetAttributeValue(controllerDoc, Controller.BrandName);
                    if (m_ControllerService.Value.GetGEN2Controller(brandName) != null)
                    {
                        // The file counts as current, and is skipped, only when its product name
                        // equals the compatible value exactly, since == is an ordinal,
                        // case-sensitive comparison.
                        if (GetAttributeValue(controllerDoc, Controller.ProductName) == m_ControllerService.Value.GetCompatibleGde(brandName))
                        {
                            continue;
                        }
                    }

                    // GEN2 files whose brand is unknown to the service are always queued.
                    ControllersToConvert.Add(driverControllerFileName);
                }
            }
        }

        #endregion
    }
}
