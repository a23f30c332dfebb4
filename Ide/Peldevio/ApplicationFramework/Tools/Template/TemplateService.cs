/*
 * Saves a framework element's look as a style "variation" file and makes sure the folder holding
 * that file also has a default template style. SaveVariation asks a style provider for the next
 * free variations path, writes the element's style there, then checks that folder for the template
 * file. If the folder or file is missing, a fresh instance of the same control type is created,
 * sized to its registered defaults, decorated, and saved as the template.
 */
namespace Peldevio.ApplicationFramework.Tools.Template
{
    #region Using Directives

    using Core.Api.Service;
    using Core.Api.Utilities;
    using Interfaces;
    using System.IO;
    using System.Windows;
    using Peldevio.ApplicationFramework.Controls.Template;
    using System;

    #endregion

    /// <summary>
    /// This class describes the TemplateService service methods/properties.
    /// </summary>
    public partial class TemplateService : ITemplateService
    {
        #region Private Variables

        private StyleCreator styleCreator;
        private readonly ILazy<IScreenObjectDecoratorService> screenObjectDecorator;

        /// <summary>
        /// Created on first use and reused for every later style creation.
        /// </summary>
        private StyleCreator StyleCreator => this.styleCreator ?? (this.styleCreator = new StyleCreator());

        #endregion Private Variables

        #region Constructor

        /// <summary>
        /// This is the constructor for the TemplateService class.
        /// </summary>
        public TemplateService()
            : this(ServiceContainerCF.GetServiceLazy<IScreenObjectDecoratorService>())
        {
        }

        /// <summary>
        /// The decorator service is resolved only when a default template is actually written.
        /// </summary>
        private TemplateService(ILazy<IScreenObjectDecoratorService> screenObjectDecorator)
        {
            this.screenObjectDecorator = screenObjectDecorator;
        }

        #endregion Constructor

        #region Implementations

        private string GetNextAvailableVariationsFilePath(Type type)
        {
            // A new provider is created on each call; the path depends on the element's runtime
            // type.
            return new ObjectStyleProvider().GetNextAvailableVariationsFilePath(type);
        }

        /// <inheritdoc/>
        protected void SaveVariation(FrameworkElement element)
        {
            // The variation is written first; the template check then uses the folder of that
            // path.
            var path = this.GetNextAvailableVariationsFilePath(element.GetType());
            this.SaveStyle(this.StyleCreator.CreateStyle(element), path);
            this.SaveTemplateElement(System.IO.Path.GetDirectoryName(path), element);
        }

        private void SaveTemplateElement(string directory, FrameworkElement element)
        {
            // An existing template file is kept, so the default is written only when the folder or
            // the file is missing.
            if (Directory.Exists(directory) is false || File.Exists(Path.Combine(directory, $"Template.{TemplateStyleExtension}")) is false)
            {
                this.SaveDefaultTemplateElement(directory, element);
            }
        }

        private void SaveDefaultTemplateElement(string directory, FrameworkElement element)
        {
            // The new instance comes from the type's parameterless constructor; if it is not a
            // FrameworkElement, nothing is saved.
            if (!(Activator.CreateInstance(element.GetType()) is FrameworkElement frameworkElement))
            {
                return;
            }

            // Types with no registered control info get no template, because their default size is
            // unknown.
            var controlInfo = ServiceContainerCF.GetServiceSafe<ITypeListService>().GetControlInfo(element.GetType());
            if (controlInfo == null)
            {
                return;
            }

            frameworkElement.Height = controlInfo.Metadata.DefaultHeight;
            frameworkElement.Width = controlInfo.Metadata.DefaultWidth;
            // Runs after sizing, so the decorator sees the default width and height.
            this.screenObjectDecorator.Value.SetPropertiesOnFrameworkElement(frameworkElement);
            var styleSavePath = Path.Combine(directory, $"Template.{TemplateStyleExtension}");
            this.SaveStyle(this.StyleCreator.CreateStyle(frameworkElement), styleSavePath);
        }

        void ITemplateService.SaveVariation(FrameworkElement element)
        {
            this.SaveVariation(element);
        }

        #endregion Implementations
    }
}
