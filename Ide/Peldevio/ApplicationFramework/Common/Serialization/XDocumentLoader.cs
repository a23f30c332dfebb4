/*
 * Resolves types from assembly-qualified names while tolerating minor version differences, and
 * loads XML files that may be stored encrypted. The factory gets an encryption strategy factory
 * lazily from the service container, asks it for a design-time XML strategy and wraps that
 * strategy in a new loader. The loader reads the file into an XmlDocument, lets the strategy check
 * it and decrypt it, then re-parses the resulting markup as an XDocument. TypeHelper shares no
 * state with the loader classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Common.Serialization
{
    internal static class TypeHelper
    {
        private const string VersionPattern = @", Version=\d+.\d+.\d+.\d+";

        /// <summary>
        /// Returns null both when the type is not found and when its assembly throws
        /// FileLoadException; any other exception propagates.
        /// </summary>
        internal static Type GetTypeByFullname( string fullName )
        {
            Type ret = null;
            try
            {
                ret = Type.GetType( fullName );
            }
            catch ( FileLoadException )
            {
            }
            return ret;
        }

        internal static Type FindType( string fullName )
        {
            var matches = Regex.Matches( fullName, "Version=.*?," );

            // A name with no "Version=" followed by a comma, or with more than one such match,
            // returns null.
            if ( matches.Count == 1 )
            {
                var type = Type.GetType( RemoveAssemblyQualifiedNameVersion( fullName ) );
                var assemblyVersion = type?.Assembly.GetName().Version;

                if ( assemblyVersion == null )
                    return null;

                var referencedVersion = GetVersion( matches[0].Value );
                if ( IsMajorVersionSame( assemblyVersion, referencedVersion ) )
                    return type;
            }
            return null;
        }

        private static Version GetVersion( string version )
        {
            return new Version( version.Split( '=' ).Last().TrimEnd( ',' ) );
        }

        private static string RemoveAssemblyQualifiedNameVersion( string className )
        {
            return Regex.Replace( className, VersionPattern, string.Empty );
        }

        private static bool IsMajorVersionSame( Version version1, Version version2 )
        {
            return version1.Major == version2.Major;
        }
    }

    public class XDocumentLoader : IXDocumentLoader
    {
        private readonly IXmlEncryptionStrategyDesigntime _serializationEncryptionStrategy;

        public XDocumentLoader( IXmlEncryptionStrategyDesigntime serializationEncryptionStrategy )
        {
            _serializationEncryptionStrategy = serializationEncryptionStrategy;
        }

        public XDocument Load( string path )
        {
            var xmlDocument = new XmlDocument();
            // The strategy works on XmlDocument, so the file is read in that form and converted to
            // XDocument only at the end.
            xmlDocument.Load( path );
            if ( _serializationEncryptionStrategy.IsDocumentEcrypted( xmlDocument ) )
            {
                xmlDocument = _serializationEncryptionStrategy.DecryptDocument( xmlDocument );
            }

            return XDocument.Parse( xmlDocument.OuterXml );
        }
    }

    public class XDocumentLoaderFactory
    {
        private readonly ILazy<IEncryptionStrategyFactory> _encryptionStrategyFactory;

        public XDocumentLoaderFactory() :
            this( ServiceContainerCF.GetServiceLazy<IEncryptionStrategyFactory>() )
        {
            
        }

        public XDocumentLoaderFactory( ILazy<IEncryptionStrategyFactory> encryptionStrategyFactory )
        {
            _encryptionStrategyFactory = encryptionStrategyFactory;
        }

        public IXDocumentLoader GetXDocumentLoader()
        {
            // The lazy factory is resolved on the first call, and every call builds a new loader.
            return new XDocumentLoader( _encryptionStrategyFactory.Value.GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>( false ) );
        }
    }
}
