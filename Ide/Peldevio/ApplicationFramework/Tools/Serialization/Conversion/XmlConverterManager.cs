using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
    /// <summary>
    /// Manager class for managing all IXmlConverter.  The converters shall be populated in order,
    /// this is similar to a queue because of the direction of progressing of versions.
    /// However, the order of the running of the converters are sorted by the versions, so never break the version
    /// order if it is not necessary.
    /// </summary>
    public sealed class XmlConverterManager
    {
        #region Constants

        /// <summary>
        /// Object level node name used in X2 `XmlDesignerProject` serialization and XamlDomProjectFileLoader.
        /// </summary>
        public const String ObjectNodeName = "Object";

        /// <summary>
        /// InstanceDescriptor node name used in X2 `XmlDesignerProject` serialization and XamlDomProjectFileLoader.
        /// </summary>
        public const String InstanceDescriptorNodeName = "InstanceDescriptor";

        /// <summary>
        /// Property node name used in X2 `XmlDesignerProject` serialization and XamlDomProjectFileLoader.
        /// </summary>
        public const String PropertyNodeName = "Property";

        /// <summary>
        /// A tag attribute that represent a type.
        /// </summary>
        public static readonly String TypeAttributeName = "_Type";
        /// <summary>
        /// Name of sitename attribute used in one-time conversion code for backward compatibility.
        /// </summary>
        public static readonly string SiteNameAttributeName = "SiteName";

        /// <summary>
        /// The namespace the type attribute stands in (the serializer's namespace).
        /// </summary>
        public const string TypeAttributeNamespace = Peldevio.ApplicationFramework.Common.Constants.SerializerConstants.SerializerNamespace;

        /// <summary>
        /// The CLR namespaces older XAML files declared their controls in.
        /// </summary>
        public const string Xmlns2006 = nameof(Xmlns2006);
        public const string Xmlns2010 = nameof(Xmlns2010);

        #endregion

        #region Fields

        private static readonly ILog _logger = LogManager.GetLogger(typeof (XmlConverterManager));
        /// <summary>
        /// A sorted list of all IXmlConverters that are currently registered
        /// The key is the converter's version.
        /// </summary>
        private readonly SortedList<Version, IXmlConverter> _converters = new SortedList<Version, IXmlConverter>();

        #endregion

        #region Properties

        /// <summary>
        /// An ordered Sorted list of the converters.
        /// The key is the converter's starting version.
        /// </summary>
        public SortedList<Version, IXmlConverter> Converters
        {
            get { return _converters; }
        }

        /// <summary>
        /// The version of the last converter
        /// </summary>
        public Version LastConverterVersion
        {
            // Last() throws InvalidOperationException when no converter has been registered.
            get { return Converters.Keys.Last(); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Registers a converter.
        /// </summary>
        public void RegisterConverter(IXmlConverter xmlConverter)
        {
            Version converterVersion = GetXmlConverterMinimumVersion(xmlConverter);
            // SortedList.Add throws ArgumentException on a duplicate key, so two converters
            // declaring the same MinVersion cannot both be registered.
            Converters.Add(converterVersion, xmlConverter);
        }

        /// <summary>
        /// Applies the converters contained in the manager. 
        /// </summary>
        /// <param name="currentVersion">The current project version</param>
        /// <param name="converterAction">An action to execute on each converter.</param>
        /// <returns>Whether any changes have happened.</returns>
        public bool ApplyConverters(Version currentVersion, Func<IXmlConverter, bool> converterAction)
        {
            var performedActions = false;

            // SortedList enumerates in ascending key order, so converters always run
            // oldest-to-newest regardless of registration order; each one sees the output of every
            // earlier one.
            foreach(var converterKvp in Converters)
            {
                var converterVersion = converterKvp.Key;
                // Strict less-than: a converter keyed at exactly the project's version is skipped,
                // so a project already saved at that version is never converted again by it.
                if(currentVersion < converterVersion)
                {
                    try
                    {
                        _logger.DebugFormat("Running converter {0}", converterKvp.Value.GetType().FullName);
                        if (converterAction(converterKvp.Value))
                        {
                            // Stays true once set; the result reports whether any converter
                            // changed the project, not whether the last one did.
                            performedActions = true;
                        }
                    }
                    catch(Exception ex)
                    {
                        _logger.Error("An exception occured when running converter:" + converterKvp.Value.GetType().FullName, ex);
                        // Rethrow keeps the original stack trace and stops the chain; converters
                        // after the failing one do not run and no result is returned.
                        throw;
                    }
                }
            }

            return performedActions;
        }

        #endregion
        
        #region Private/Helper Methods

        private static Version GetXmlConverterMinimumVersion(IXmlConverter converter)
        {
            XmlConverterVersionAttribute [] attributes =
                (XmlConverterVersionAttribute[])converter.GetType().GetCustomAttributes(typeof(XmlConverterVersionAttribute), false);

            // Only the attribute declared on the converter's own type counts, since inherited
            // attributes are excluded by the false argument.
            if(attributes.Length == 0)
                throw new ArgumentException("Missing XmlConverterVersionAttribute");

            // If several attributes were present, only the first returned one is used.
            return attributes[0].MinVersion;
        }

        /// <summary>
        /// Registers a converter under an explicitly given version.
        /// </summary>
        private void RegisterConverter(IXmlConverter xmlConverter, string version)
        {
            // Bypasses the attribute lookup; the same duplicate-key rule as the public overload
            // applies.
            Converters.Add(version.ToVersion(), xmlConverter);
        }

        #endregion
    }
}
