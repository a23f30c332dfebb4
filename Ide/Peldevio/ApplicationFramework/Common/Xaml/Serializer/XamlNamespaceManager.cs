using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Markup;

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    /// <summary>
    /// Provides a mechanism for mapping between XAML namespaces and CLR namespaces.
    /// </summary>
    public abstract class XamlNamespaceManager
    {
        /// <summary>
        /// The XAML presentation namespace for WPF XAML.
        /// </summary>
        public const string PresentationSchemaNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        /// <summary>
        /// The XAML schema namespace.
        /// </summary>
        public const string XamlSchemaNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// The XAML schema prefix.
        /// </summary>
        public const string XamlSchemaPrefix = "x";

        /// <summary>
        /// XML namespace definition attribute name.
        /// </summary>
        public const string XmlNamespaceDefinition = "xmlns";
        /// <summary>
        /// XAML Class attribute.
        /// </summary>
        public const string XamlClassAttributeName = "Class";
        /// <summary>
        /// XAML key attribute.
        /// </summary>
        public const string XamlKeyAttributeName = "Key";
        /// <summary>
        /// XAML Array markup extension name.
        /// </summary>
        public const string XamlArrayAttributeName = "Array";
        /// <summary>
        /// XAML Static markup extension name.
        /// </summary>
        public const string XamlStaticAttributeName = "Static";
        /// <summary>
        /// Both caches are static, so their entries are shared by every manager instance and are
        /// never cleared. Keys join the namespace and the full assembly name, so identical
        /// namespaces in different assemblies or versions get separate entries.
        /// </summary>
        private static readonly Dictionary<string, string> namespaceCache = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> prefixCache = new Dictionary<string, string>();

        /// <summary>
        /// Gets a collection of all the namespace prefixes currently registered in the System.Xaml.XamlNamespaceManager.
        /// </summary>
        /// <returns>An System.Collections.Generic.IEnumerable`1 that contains all the namespace prefixes currently registered in the System.Xaml.XamlNamespaceManager.</returns>
        public abstract IEnumerable<string> GetPrefixes();

        /// <summary>
        /// Gets the currently registered namespace that is associated with a namespace prefix.
        /// </summary>
        /// <param name="prefix">The namespace prefix to lookup.</param>
        /// <returns>The XAML namespace that is currently associated with the <paramref name="prefix"/> parameter. This method does not throw an exception if <paramref name="prefix"/> is not registered, but returns null instead.</returns>
        public abstract string LookupNamespace(string prefix);
        /// <summary>
        /// Gets the namespace prefix associated with the current instance of the System.Xaml.XamlNamespaceManager for a given XAML namespace.
        /// </summary>
        /// <param name="xamlNamespace">The XAML namespace to lookup.</param>
        /// <returns>The prefix that is currently registered in XAML XmlDirective for XAML namespace <paramref name="xamlNamespace"/>; null if the <paramref name="xamlNamespace"/> parameter is empty string or null; or null if <paramref name="xamlNamespace"/> is not registered in the XAML.</returns>
        public abstract string LookupPrefix(string xamlNamespace);
        /// <summary>
        /// Gets a value that indicates whether a specified namespace prefix is already registered in System.Xaml.XamlNamespaceManager for the current instance.
        /// </summary>
        /// <param name="prefix">The namespace prefix to search for registration in the current instance of System.Xaml.XamlNamespaceManager.</param>
        /// <returns>true if <paramref name="prefix"/> is already registered in the System.Xaml.XamlNamespaceManager for this instance; otherwise, false.</returns>
        public abstract bool HasPrefix(string prefix);
        /// <summary>
        /// Adds an XAML namespace prefix mapping to the namespace manager.
        /// </summary>
        /// <param name="prefix">The prefix to add to the current instance of System.Xaml.XamlNamespaceManager.</param>
        /// <param name="xamlNamespace">The XAML namespace that is associated with the prefix to be added.</param>
        public abstract void AddNamespace(string prefix, string xamlNamespace);

        /// <summary>
        /// Generating xmlns for an assembly containing the types, including
        /// the prefix.
        /// </summary>
        /// <param name="type"> The type to be serialized. </param>
        /// <param name="xamlNamespace">
        /// The XAML xmlns namespace.
        /// </param>
        /// <param name="prefix"> The prefix for the namespace being serialized. </param>
        /// <returns>
        /// True if a prefix is already registered for the namespace; false if the
        /// prefix and namespace are added.
        /// </returns>
        public bool GenerateNamespace(Type type, out string xamlNamespace, out string prefix)
        {
            string nameSpace = type.Namespace;
            Assembly assembly = type.Assembly;
            // Without an assembly-declared mapping, the XAML namespace is built from the CLR
            // namespace and the assembly name instead.
            if (!LookupXamlNamespaceDefinition(nameSpace, assembly, out xamlNamespace))
            {
                return GenerateNamespace(nameSpace, assembly.GetName().Name, out xamlNamespace, out prefix);
            }

            // A prefix already registered for this XAML namespace is reused, so repeated types
            // from the same namespace share a single declaration.
            string existingPrefix = LookupPrefix(xamlNamespace);
            prefix = existingPrefix;
            if (!string.IsNullOrEmpty(prefix))
            {
                return true;
            }

            // A prefix declared by the assembly is treated only as a preference. It still goes
            // through the uniqueness check, because another namespace may already hold it.
            if (LookupDefaultXamlPrefix(xamlNamespace, assembly, out prefix))
            {
                prefix = UniquePrefix(prefix);
            }
            else
            {
                prefix = GeneratePrefix(nameSpace);
            }

            // Registration must follow the uniqueness check, because registering first would make
            // HasPrefix report the new prefix as already taken.
            AddNamespace(prefix, xamlNamespace);

            return false;
        }

        /// <summary>
        /// Generate a namespace from a local namespace defnintions.
        /// </summary>
        /// <param name="namespaceName"> The CLR namespace. </param>
        /// <param name="assemblyName"> The name of the assembly. </param>
        /// <param name="xamlNamespace"> The xaml namespace. </param>
        /// <param name="prefix"> The prefix for the namespace. </param>
        /// <returns>
        /// True if a prefix is already registered for the namespace. False if
        /// the prefix and namespace are added.
        /// </returns>
        public bool GenerateNamespace(string namespaceName, string assemblyName, out string xamlNamespace, out string prefix)
        {
            string BasePathFormat = PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[5];
            xamlNamespace = string.Format(BasePathFormat, namespaceName, assemblyName);
            string p = LookupPrefix(xamlNamespace);
            prefix = p;
            if (!string.IsNullOrEmpty(prefix))
            {
                return true;
            }

            StringBuilder sb = new StringBuilder();
            // The prefix is the first character of each namespace segment, lowercased, and then
            // made unique.
            string[] splits = namespaceName.Split(new[] { PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[7][0] });
            int i = 0;
            for (; i < splits.Length; i++)
            {
                string s = splits[i];
                // Each segment must be at least one character long, or indexing its first
                // character throws.
                sb.Append(s[0]);
            }

            prefix = UniquePrefix(sb.ToString().ToLower());

            AddNamespace(prefix, xamlNamespace);

            return false;
        }

        /// <summary>
        /// Generates a prefix from the given namespace.
        /// </summary>
        /// <param name = "namespaceName">The namespace for which a prefix is generated.</param>
        /// <returns>Returns a prefix that is generated from the given namespace.</returns>
        public string GeneratePrefix(string namespaceName)
        {
            StringBuilder sb = new StringBuilder();
            // This builds the same first-letter prefix as the string overload of
            // GenerateNamespace. The result is made unique but is not registered here.
            string[] splits = namespaceName.Split(new[] { PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[10][0] });
            int i = 0;
            for (; i < splits.Length; i++)
            {
                string s = splits[i];
                sb.Append(s[0]);
            }

            return UniquePrefix(sb.ToString().ToLower());
        }

        /// <summary>
        /// Determines whether [the specified xaml namespace] and [the specified assembly] 
        /// have default XAML prefix.
        /// </summary>
        /// <param name="xamlNamespace">The xaml namespace.</param>
        /// <param name="assembly">The assembly.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>
        /// True if [XAML Namespace] and [assembly] has default XAML prefix; otherwise, false.
        /// </returns>
        public static bool LookupDefaultXamlPrefix(string xamlNamespace, Assembly assembly, out string prefix)
        {
            // A prefix lookup depends on both the XAML namespace and the declaring assembly, so
            // both are part of the key.
            string cacheKey = xamlNamespace + PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[13] + assembly.FullName;
            if (prefixCache.TryGetValue(cacheKey, out prefix))
            {
                return !string.IsNullOrEmpty(prefix);
            }

            XmlnsPrefixAttribute[] xmlNameSpaceAttributes = (XmlnsPrefixAttribute[])assembly.GetCustomAttributes(typeof(XmlnsPrefixAttribute), false);
            int i = 0;
            for (; i < xmlNameSpaceAttributes.Length; i++)
            {
                XmlnsPrefixAttribute attribute = xmlNameSpaceAttributes[i];
                if (attribute.XmlNamespace != xamlNamespace)
                {
                    continue;
                }
                // The first matching attribute wins; any later attributes with the same namespace
                // are ignored.
                prefix = attribute.Prefix;
                prefixCache.Add(cacheKey, prefix);
                return true;
            }

            // A miss is stored as an empty string so the assembly attributes are read only once
            // per key; the cache hit above turns that empty string back into false.
            prefixCache.Add(cacheKey, string.Empty);
            return false;
        }

        /// <summary>
        /// Determines whether [the specified namespace] and [the specified assembly] have
        /// generated XAML namespaces 
        /// </summary>
        /// <param name="namespaceName">Name of the namespace.</param>
        /// <param name="assembly">The assembly.</param>
        /// <param name="xamlNamespace">The xaml namespace.</param>
        /// <returns>
        /// True if [namespace] and [assembly] have generated XAML namespaces; otherwise, false.
        /// </returns>
        public static bool LookupXamlNamespaceDefinition(string namespaceName, Assembly assembly, out string xamlNamespace)
        {
            string cacheKey = namespaceName + PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[21] + assembly.FullName;
            if (namespaceCache.TryGetValue(cacheKey, out xamlNamespace))
            {
                return !string.IsNullOrEmpty(xamlNamespace);
            }

            // Candidates are sorted by XML namespace so the fallback below picks the same one on
            // every run, whatever order the attributes come back in.
            IEnumerable<string> availableXamlNamespace = ((XmlnsDefinitionAttribute[])assembly.GetCustomAttributes(typeof(XmlnsDefinitionAttribute), false)).Where(a => a.ClrNamespace == namespaceName).OrderBy(a => a.XmlNamespace).Select(a => a.XmlNamespace);
            if (availableXamlNamespace.Count() > 0)
            {
                // A namespace equal to the configured preferred value wins over the others;
                // otherwise the first one in sorted order is used.
                xamlNamespace = availableXamlNamespace.Where(a => a == PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[22]).FirstOrDefault();
                if (string.IsNullOrEmpty(xamlNamespace))
                {
                    xamlNamespace = availableXamlNamespace.ElementAt(0);
                }
            }

            // A miss is cached too, as a null value, so an assembly without a matching definition
            // is scanned only once per namespace and assembly pair; a later hit on that key
            // returns false.
            namespaceCache.Add(cacheKey, xamlNamespace);

            return !string.IsNullOrEmpty(xamlNamespace);
        }

        /// <summary>
        /// Generates the namespace attribute name. This is typically either "xmlns" for the default namespace, or
        /// xmlns:prefix for namespace definitions that don't use the default namespace.
        /// </summary>
        /// <param name = "prefix">The namespace prefix.</param>
        /// <param name = "xamlNamespace">The namespace.</param>
        /// <returns>Returns the generated namespace attribute name.</returns>
        public string GenerateNamespaceAttributeName(string prefix, string xamlNamespace)
        {
            // Only the namespace mapped to the empty prefix is written as a bare "xmlns"; every
            // other namespace gets the xmlns-and-prefix form.
            if (xamlNamespace != DefaultNamespace)
            {
                return string.Format(PeldevioSoft.FormatStringsCommon.xamlNamespaceManagerStrs[27], XamlNamespaceManager.XmlNamespaceDefinition, prefix);
            }

            return XamlNamespaceManager.XmlNamespaceDefinition;
        }

        /// <summary>
        /// Gets the default XML namespace (common prefix of "xmlns").
        /// </summary>
        /// <value>The default namespace.</value>
        public virtual string DefaultNamespace
        {
            get
            {
                string defaultPrefix = string.Empty;
                // The empty prefix stands for the default namespace. If nothing is registered for
                // it, an empty string is returned instead of null, so comparisons against it never
                // meet null.
                string existsNamespace = LookupNamespace(defaultPrefix);
                if (existsNamespace != null)
                {
                    return existsNamespace;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Appends 1, 2, 3 and so on to the base until the name is free. For example, "sc" becomes
        /// "sc1" when "sc" is taken, or "sc2" when "sc1" is taken too. The loop ends only when
        /// HasPrefix returns false, so it relies on a finite set of registered prefixes.
        /// </summary>
        private string UniquePrefix(string basePrefix)
        {
            int count = 1;
            string outputPrefix = basePrefix;
            while (HasPrefix(outputPrefix))
            {
                // The counter is always appended to the original base rather than to the last
                // attempt, so names never grow as "sc12".
                string tryout = basePrefix + count.ToString();
                outputPrefix = tryout;
                count += 1;
            }

            return outputPrefix;
        }
    }
}
