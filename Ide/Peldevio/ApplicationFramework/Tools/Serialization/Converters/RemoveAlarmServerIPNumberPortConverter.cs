/*
 * Removes the ServerAddress and ServerPort attributes from every AlarmViewerFX element in a XAML
 * document unless the alarm distributor add-on feature is activated. ConvertXaml goes through
 * ConvertXamlWrapper, which checks the feature first and reports success without touching the
 * document when it is on. Otherwise RemoveProperties builds the element name and applies
 * RemoveProperty to each match.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Features;

    [XmlConverterVersion("2.52.8")]
    public class RemoveAlarmServerIPNumberPortConverter : XmlConverter
    {
        #region Constants

        private const string Controls = "Controls";
        private const string NamespaceProperty = "Peldevio.ApplicationFramework.Controls.Alarm";
        private const string ClassNameProperty = "AlarmViewerFX";
        private const string ServerAddress = nameof(ServerAddress);
        private const string ServerPort = nameof(ServerPort);

        #endregion

        private readonly ILazy<IFeatureSecurityService> featureSecurityService;

        #region Constructors

        public RemoveAlarmServerIPNumberPortConverter()
        {
            this.featureSecurityService = ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>();
        }

        #endregion

        /// <summary>
        /// Reads the activation state through the lazily resolved service each time the property is
        /// evaluated.
        /// </summary>
        private bool Ensure => featureSecurityService.Value.IsActivated<AlarmDistributorAdditionalFeature>();

        internal bool ConvertXamlWrapper(XDocument document)
        {
            if (this.Ensure)
            {
                return true;
            }

            // The three constants fill GetFullXamlTypeName's namespace, assembly and name
            // arguments in that order.
            return this.RemoveProperties(document, Controls, NamespaceProperty, ClassNameProperty);
        }

        #region Overridden methods

        protected override bool ConvertXaml(XDocument document)
        {
            return this.ConvertXamlWrapper(document);
        }

        #endregion

        #region Protected methods

        protected bool RemoveProperties(XDocument document, string objectNamespace, string objectAssembly, string objectName)
        {
            var elementName = XamlConverter.GetFullXamlTypeName(objectNamespace, objectAssembly, objectName);

            // Listed before any change; with no matching element the method returns false without
            // further work.
            var objects = document.Descendants(elementName).ToList();

            if (objects.Count == 0)
            {
                return false;
            }

            var result = false;
            foreach (var obj in objects)
            {
                // Both attributes are tried on each element, so a missing ServerAddress does not
                // stop ServerPort from being removed.
                var resultServerAddress = this.RemoveProperty(obj, ServerAddress);
                result = resultServerAddress;
                result = this.RemoveProperty(obj, ServerPort);
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the attribute existed and has been removed.
        /// </summary>
        protected bool RemoveProperty(XElement obj, string propertyName)
        {
            var property = obj.Attribute(propertyName);

            if (property == null)
            {
                return false;
            }

            property.Remove();

            return true;
        }
        #endregion
    }
}
