/*
 * Wraps a driver manifest XML file. The constructor loads the document once and caches the driver
 * elements that XmlTraverserHelper finds along a three-step element path. Every property then
 * reads or writes attributes on those cached elements: getters take the value from the first
 * cached element only, while SetAttribute writes to all of them, and Save writes these in-memory
 * edits back to the original path. Load failures are logged rather than thrown, leaving document
 * and driverElements null. DriverName depends on Format, and DriverConfigPath falls back to
 * DriverName, so the format attribute decides how file names are derived.
 */
using Core.Api.Service;
using log4net;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Read information from driver manifest file
    /// </summary>
    internal partial class DriverFileInfo
    {
        #region consts

        private static readonly
        string CommonDriverId = dgk.aair(96432);

        /// <summary>
        /// Resolves the settings service lazily through the service container, so the settings are
        /// not touched until a path property reads applicationSettings.Value.
        /// </summary>
        public
        DriverFileInfo(string filePath)
            : this(filePath, ServiceContainerCF.GetServiceLazy<IApplicationSettings>())
        {
        }

        /// <summary>
        /// Xml top-level element name, must be the same for all driver files
        /// </summary>
        const string ObjectElementName = "Object", DriverElementName = "Driver";

        /// <summary>
        /// <see cref="DriverFormat"/> value of driver (if it's present) 
        /// </summary>
        internal const string DriverFormatAttributeName = "DriverFormat"

        /// <summary>
        /// the name of attribute, where the driver initialization string is located
        /// </summary>
        , DriverInitializationStringAttributeName = "DriverInitializationString",
        DataSourceTypeAttributeName = "DataSourceType",
        SiteNameAttributeName = "Site.Name",
        ToolsCfAssemblyName = "ToolsCF",
        OpcClientNamespace = "Peldevio.ApplicationFramework.Tools.OpcClient"

        , DataSourceContainerElementName = "DataSourceContainer",
        DriverAttributeName = "Driver";

        #endregion

        #region fields
        /// <summary>
        /// Driver elements of driver file
        /// </summary>
        readonly System.Collections.Generic.IReadOnlyList<System.Xml.Linq.XElement> driverElements;

        /// <summary>
        /// <see cref="IApplicationSettings"/> service for providing path to
        /// driver on disk
        /// </summary>
        readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IApplicationSettings> applicationSettings;
        #endregion

        /// <summary>
        /// Kept after loading so that Save can write the same tree, including any SetAttribute
        /// changes, back to disk.
        /// </summary>
        readonly System.Xml.Linq.XDocument document;

        /// <summary>
        /// Save writes to this path, so changes overwrite the file that was loaded.
        /// </summary>
        readonly string driverFilePath;

        /// <summary>
        /// create class instance that represents driver manifest file
        /// </summary>
        /// <param name="filePath">path to file</param>
        private
        DriverFileInfo(string filePath, Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IApplicationSettings> appSettingsService)
        {
            // Assigned before the try block, so the settings reference is set even when loading
            // fails.
            applicationSettings =
            appSettingsService;

            try {
                driverFilePath =
                filePath;

                // XDocument.Load reads the whole file into memory here. Any exception it throws
                // skips the assignments below, leaving document and driverElements null.
                document =
                System.Xml.Linq.XDocument.Load(driverFilePath);
                

                // Copied to an array so the element list is fixed at load time. Later edits to the
                // document do not change which elements the properties read or write.
                driverElements =
                XmlTraverserHelper.GetElements(document
                , dgk.aair(38006)
                , dgk.aair(37937)
                , dgk.aair(37926)
                ).ToArray();

            }
catch (System.ArgumentNullException)
{
// The ArgumentNullException handler has to precede the ArgumentException handler because it
// derives from it. The same applies to the specific handlers before the final catch of Exception.
Log
.Error(dgk.aair(37898));
}
catch (System.Security.SecurityException)
{
Log
.Error(dgk.aair(38347) + filePath)
;
}
catch (System.ArgumentException)
{
Log
.Error(dgk.aair(92402));
}
catch (System.IO.FileNotFoundException)
{
Log
.Error(dgk.aair(92984) + filePath
+ dgk.aair(92982))
;
}
catch (System.UriFormatException)
{
Log
.Error(dgk.aair(92952) + filePath
+ dgk.aair(93428))
;
}
catch (System.Exception)
{
// Any other load failure, such as malformed XML, ends up here and is only logged. The instance is
// still constructed, and IsInvalid reports it.
Log
.Error(dgk.aair(93389) + filePath
+ dgk.aair(93353))
;
}

        }

        public
        void Save()
        {
            // Needs a successful load, because document stays null when the constructor caught an
            // exception.
            document.Save
            (driverFilePath
            );
        }

        /// <summary>
        /// Check real driver name
        /// </summary>
        /// <param name="initializationString">initialization string
        /// from manifest file</param>
        /// <param name="driverName">the driver name</param>
        /// <returns>true if check is good</returns>
        private
        bool IsMatchingInitializationString(string initializationString, string driverName, string driverNameExt, string driverId)
        {
            // Splits on the separator character from dgn.aaiv(31). Only the first two parts are
            // compared, so a string with three parts passes when its first two match.
            string[]
            parts =
            initializationString.Split
            ((char)dgn.aaiv(31));

            // With a single part, meaning no separator is present, the check fails before any
            // comparison, which also keeps the parts[1] access in range.
            if (parts.Length < 2) {
                return     false;
            }

            string
            expectedName =
            string.Format(dgk.aair(93339), driverName, driverId);
            

            // Both sides are compared after trimming only the manifest part, with ordinal,
            // case-sensitive string equality.
            if (parts[0].Trim
            () != expectedName
            )
            {
                return  false;
            }

            if (parts[1].Trim
            ()!= driverNameExt)
            { return  false; }

            return  
            true;
        }

        /// <summary>
        /// find XAttribute for the defined name
        /// </summary>
        private
        System.Collections.Generic.IEnumerable<System.Xml.Linq.XAttribute> GetAttributes(string attributeName)
        {
            // driverElements is null when loading failed.
            System.Collections.Generic.IReadOnlyList<System.Xml.Linq.XElement> elements =
            driverElements;
            
            if (elements == null)
            {
                // Returns null instead of an empty sequence when nothing was loaded.
                return null;
            }

            // Yields one entry per driver element: that element's first attribute with the exact
            // local name, or null when it has none. A caller's FirstOrDefault therefore sees only
            // the first element's attribute, even when a later element carries it, and the ?.Value
            // in callers absorbs the null.
            return elements
            .Select(element =>

            {

                return element.Attributes
                ()

                .FirstOrDefault
                (attribute =>

                {

                    return attribute.Name.LocalName
                    .Equals(attributeName
                , System.StringComparison
                .Ordinal
                );
                
                }
                
                );
            
            }

            );
        }


        /// <summary>
        /// Add new value if needed and set it
        /// </summary>
        /// <param name="attribute">name of attribute in manifest file</param>
        /// <param name="value">new value</param>
        internal
        void SetAttribute(string attribute, string value)
        {
            // Writes the same value on every cached driver element, so all of them stay in step.
            // With XLinq's SetAttributeValue, a null value removes the attribute, and a missing
            // attribute is created.
            driverElements.ToList().ForEach
            (element =>

            {
                element.SetAttributeValue
                (attribute,value)
                ;
                
            }
            );
        }

        #region properties

        /// <summary>
        /// Gets path to driver file in the installed driver config folder
        /// </summary>
        public string DriverConfigPath {
            get {
                // An explicit file name in the manifest wins. Only its file-name part is kept, so
                // "sub\x.cfg" becomes "x.cfg" inside InstalledDriverConfigFolder.
                string
                fileName =

                GetAttributes(dgk.aair
                (93297))
               
                . FirstOrDefault
                ()
                
                ?.Value
                ;

                if (!System.StringExtensions.IsNullOrEmpty(fileName))
                {
                    return System.IO.Path
                    
                    . Combine(applicationSettings
                    
                    . Value
                    . FolderInfo
                    . InstalledDriverConfigFolder
                    
                   , System.IO.Path.GetFileName(fileName)
                    
                    );

                }

                // Fallback: takes the part of DriverName before the first separator from
                // dgn.aaiv(76), applies a case-insensitive replacement and appends a fixed suffix.
                string
                configFileName =
                
                            string.Concat(DriverName
                            .Split
                            ((char)dgn.aaiv(76)
                            )
                            . First
                            (

                            )
                            . ReplaceCaseInsensitive
                            (dgk.aair(93276)
                            ,dgk.aair(93265)
                            )
                            , dgk.aair(93269))
                            ;

                return  System.IO.Path
                . Combine(applicationSettings
                . Value
                . FolderInfo
                .InstalledDriverConfigFolder
                , configFileName
                );
            }
        }

        /// <summary>
        /// Gets or sets the display name of driver
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Missing attribute, or an element without it, gives an empty string rather than
                // null.
                var displayName = GetAttributes(dgk.aair(93232))
                                .FirstOrDefault()
                                ?.Value
                                ?? string.Empty
                                ;

                return  displayName;
            }

            set
            {
                // Writes through SetAttribute, so every driver element receives the new name. The
                // change reaches disk only after Save.
                SetAttribute(dgk.aair(93793), value
                )    ;
            
            }
        }

        /// <summary>
        /// Gets the name identifier of driver,
        /// it depends on driver format
        /// </summary>
        public
        string DriverName
        {
            get
            {
                // External drivers take their name from a path attribute. Every other format uses
                // a separator-delimited attribute.
                if (Format
                ==
            Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat.
                ExternalDriver)
                {
                    string driverPath =
                    GetAttributes(dgk.aair(93735))
                    .FirstOrDefault
                    ()
                    ?.Value
                    ??
                    string
                    .Empty

                    ;

                    
                    // Path.GetFileName drops the directory, and the case-insensitive replacement
                    // with "" removes one fixed substring from the file name. An empty path yields
                    // an empty name.
                    return System.IO.Path.GetFileName(driverPath).ReplaceCaseInsensitive
                    (dgk.aair(94195)
                    ,""
                    
                    );
                }

                string
                driverValue =
            
                GetAttributes
                (dgk.aair(90241)
                )
                .FirstOrDefault
                
                ( )
                ?.Value
                ?? string
                .Empty
                            
                ;

                // Split on an empty string returns one empty part, so First never throws here. An
                // absent attribute yields an empty or replaced name.
                var driverName =
                      
                driverValue
                .Split
                (
                (char)dgn.aaiv(76)
                )
                .First
                
                ()
                .ReplaceCaseInsensitive(dgk.aair(91008)
                , dgk.aair(90990)
                )
                ;

                return driverName;
            }
        }

        /// <summary>
        /// Gets the format of driver
        /// </summary>
        public DriverFormat Format
        {
            get
            {
                Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat format;

                // The TryParse result is ignored. A missing, null or unparsable value leaves
                // format at the enum's default value.
                System.Enum.TryParse<Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat>
                (
                GetAttributes(dgk.aair(90960))

                .FirstOrDefault
                ()
                ?.Value
                ,out  format

                );

                // Collapses every value other than ExternalDriver, including the default left by a
                // failed parse, to DevNet. Callers therefore only ever see these two formats.
                return format
                != Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat
                .ExternalDriver

                ?  Peldevio.ApplicationFramework.Interfaces.Constants.DriverFormat
                .DevNet

                            : format;

            }
        }

        /// <summary>
        /// Gets value indicating whether instance failed to load
        /// from input file
        /// </summary>
        public 
        bool IsInvalid
        {
            
            get
            {
                // A load failure leaves driverElements null, which counts as invalid without
                // touching DisplayName.
                if (driverElements != null)
                {
                    // The check reads the first element's display-name attribute through
                    // DisplayName.
                    return this
                    .DisplayName
                    == null;
                    
                }

                return true;
              }
        }

        /// <summary>
        /// Gets value indicating whether it is driver for logging only
        /// </summary>
        public bool IsLoggingOnly
        {
            get
            {
                // Reads only the first driver element's value, which is compared by exact string
                // against the enum member's name.
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XAttribute> dataSourceTypes =
                GetAttributes
                (dgk.aair(91218));

                string
                dataSourceType =
                dataSourceTypes
                .FirstOrDefault
                ()
                ?.Value
                ;

                // True only for LoggingOnly; the Driver type and a missing attribute give false.
                return  dataSourceType
                            ==
                            DataSourceType.LoggingOnly.ToString

                            ();
            }
        }

        /// <summary>
        /// Gets or sets path to driver
        /// </summary>
        public string DriverPath
        {
            get
            {
                // Returns an empty string when the attribute is absent, so callers need no null
                // check.
                string
                driverPath =

                GetAttributes(dgk.aair(91181))
                .FirstOrDefault()
                ?.Value
                ?? string.Empty
                ;

                return  driverPath;
            }
            set
            {
                // Sets the path on every driver element in memory. Call Save to write it to the
                // file.
                SetAttribute
                (dgk.aair(91154), value
                )
                ;
            }
        }

        /// <summary>
        /// Gets or sets the version of driver
        /// </summary>
        public string Version
        {
            get
            {
                // Same pattern as DriverPath: the first element's attribute, or an empty string.
                string
                version =

                GetAttributes(dgk.aair(92022)
                )

                .FirstOrDefault
                (
                )

                ?.Value
                ?? String
                .Empty
                
                ;

                return version;
            }
            set
            {
                // Updates every driver element in memory. The file changes only after Save.
                SetAttribute
                (dgk.aair(92013)
                , value
                );
                
            }
        }
        #endregion

        /// <summary>
        /// logger
        /// </summary>
        private static readonly
        ILog Log = log4net.LogManager.GetLogger
        (typeof(DriverFileInfo)
        );

    }

    /// <summary>
    /// Driver loading exception
    /// </summary>
    [System.Serializable]
    class DriverNotLoadedException : System.Exception
    {
        /// <summary>
        /// Only passes the message to System.Exception.
        /// </summary>
        public
        DriverNotLoadedException
        (string message)
            : base(message)
        {
        }
    }
}
