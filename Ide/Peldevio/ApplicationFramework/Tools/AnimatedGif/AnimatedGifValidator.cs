/*
 * During project validation, checks each animated GIF widget recorded in the cross-reference
 * service. When a widget's frame count exceeds 52, it reports a compiler error naming the screen
 * and the frame count.
 */
using Core.Api.CrossReference;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using System;
using System.ComponentModel.Composition;
using Peldevio.ApplicationFramework.Interfaces.CrossReference;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.AnimatedGif
{
    [Export(typeof(IProjectValidator))]
    internal sealed class AnimatedGifValidator : ProjectValidatorBase
    {
        private const int maximumImageFrames = 52;

        readonly ILazy<ICrossReferenceService> crossReferenceServiceLazy;

        /// <summary>
        /// Gets the service lazily from the service container, so it is resolved only when Validate
        /// reads Value.
        /// </summary>
        AnimatedGifValidator() : this(ServiceContainerCF.GetServiceLazy<ICrossReferenceService>())
        {}

        AnimatedGifValidator(ILazy<ICrossReferenceService> crossReferenceServiceLazy)
        {
            this.crossReferenceServiceLazy = crossReferenceServiceLazy;
        }

		public override bool Validate()
		{
			var metaDataItems = crossReferenceServiceLazy.Value.GetReferences<IDesignerProjectItemMetadata>(Array.Empty<string>());
			foreach (var item in metaDataItems.Where(x => x.ItemName == AnimatedGifWidgetDesignerViewModel.DesignerItemName).ToList())
			{
				var detail = item.Details.FirstOrDefault(x => x.Key == AnimatedGif.AnimatedImagePlayer.NumberOfFramesPropertyName);
				if (detail != null)
				{
					// Missing or non-numeric values are skipped; a value of "60" reports an error,
					// while "52" passes.
					if (int.TryParse(detail.Value, out var maximunFrames) && maximunFrames > maximumImageFrames)
						ErrorListService.AddNewCompilerError(string.Format(TextsIde.AnimatedGifValidatorText, item.ScreenName, maximunFrames), true);
				}
			}
			// Returns true even after adding errors, so failures show up only through the error
			// list.
			return true;
		}
	}
}
