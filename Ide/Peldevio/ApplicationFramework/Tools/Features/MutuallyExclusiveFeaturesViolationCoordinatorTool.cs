/*
 * Shuts the application down once the feature security service reports that mutually exclusive
 * features are in use. On Init the tool subscribes to that service's violation event. The handler
 * lists the violating feature types by name, shows them with the product name in an error message
 * box and then ends the process. The services are held lazily and are only resolved when first
 * used.
 */
using System;
using System.Text;
using Core.Api.DI;
using Core.Api.Feature;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Extensions;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Extensions;

namespace Peldevio.ApplicationFramework.Tools.Features
{
    [PeldevioTool]
    internal sealed class MutuallyExclusiveFeaturesViolationCoordinatorTool : ToolBaseIde
    {
        #region Fields
        private readonly ILazy<IFeatureSecurityServiceIde> _featureSecurityService;
        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;
        private readonly ILazy<IBrandServiceIde> _brandService;
        #endregion

        #region Constructor
        /// <summary>
        /// The parameterless constructor fetches the three services from the container; the other
        /// one lets callers pass them in directly.
        /// </summary>
        public MutuallyExclusiveFeaturesViolationCoordinatorTool() : this(GetServiceLazy<IFeatureSecurityServiceIde>(), GetServiceLazy<IMessageBoxServiceIde>(), GetServiceLazy<IBrandServiceIde>()){}
        public MutuallyExclusiveFeaturesViolationCoordinatorTool(ILazy<IFeatureSecurityServiceIde> featureSecurityService, ILazy<IMessageBoxServiceIde> messageBoxService, ILazy<IBrandServiceIde> brandService)
        {
            _featureSecurityService = featureSecurityService;
            _messageBoxService = messageBoxService;
            _brandService = brandService;
        }
        #endregion

        #region Tool
        protected override void Init()
        {
            base.Init();
            // Reading Value here resolves the feature security service, so it must be available
            // when the tool initialises.
            _featureSecurityService.Value.MutuallyExclusiveFeatureViolation +=
                FeatureSecurityService_MutuallyExclusiveFeatureViolation;
        }
        #endregion

        #region Eventhandler
        private void FeatureSecurityService_MutuallyExclusiveFeatureViolation(object sender, MutuallyExclusiveFeatureViolationEventArgs e)
        {
            string newlineSymbol = "";
            var featuresMessage = new StringBuilder();
            var featuresInViolationDataTypes = e.FeaturesInViolation;
            // Each type name is followed by a new line, so types A and B give "A", newline, "B",
            // newline.
            for (int i = 0; i < featuresInViolationDataTypes.Length; i++)
            {
                Type featureInViolationDataType = featuresInViolationDataTypes[i];
                newlineSymbol = Environment.NewLine;
                featuresMessage.Append(featureInViolationDataType.Name);
                featuresMessage.Append(newlineSymbol);
            }
            this._messageBoxService.Value.Show(TextsIde.MutuallyExclusiveFeature_Message.CurrentCultureFormat(featuresMessage.ToString(), _brandService.Value.ProductName), TextsIde.MutuallyExclusiveFeature_StartupError, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
            
            // Exiting with -1 ends the whole process right after the user closes the message box;
            // no code after this handler runs.
            Environment.Exit(-1);
        }
        #endregion
    }
}
