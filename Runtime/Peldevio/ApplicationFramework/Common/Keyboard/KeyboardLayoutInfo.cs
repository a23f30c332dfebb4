/*
 * Reads a keyboard layout description from an XML file and holds its settings as a read-only
 * record behind the IKeyboardLayoutInfo interface. ParseFile loads the document and finds the root
 * Keyboard element in the presentation namespace. It reads each optional attribute into a local
 * that starts with a default, gathers three lists of child values through
 * FindOtherFileDependenciesInElement, and passes everything to the internal constructor. The
 * interface members are implemented explicitly and forward to private properties or a field, so
 * the values can be read only through an IKeyboardLayoutInfo reference. Equality and hashing
 * depend only on the file path, ignoring letter case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Keyboard
{
    public class KeyboardLayoutInfo : IKeyboardLayoutInfo
    {
        /// <summary>
        /// The root Keyboard element must carry this namespace. Attributes are read unqualified,
        /// and list elements are matched by local name only, so neither of those depends on it.
        /// </summary>
        private const string constWindowsNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private readonly string name;
        private readonly string filePath;
        private readonly Guid sipClassId;
        private readonly KeyboardHostType keyboardHostType;
        private readonly bool isNumeric;
        private readonly bool hasIme;
        private readonly bool ce6Only;
        private readonly bool ce6CabOnly;
        private readonly string hkl;
        private readonly bool isSystemDefault;
        private readonly IList<string> dependentFiles;
        private readonly IList<string> dependentFontFiles;
        private readonly IList<string> fontLinks;
        private readonly bool hasPasswordApi;
        private readonly UniscribeModes uniscribeMode;
        private readonly bool supports64BitOs;

        /// <summary>
        /// Stores each argument as given. The lists are kept by reference, so later changes a
        /// caller makes to them show through the getters. Name is derived here rather than passed:
        /// a path such as C:\Layouts\Arabic.xaml gives Arabic.
        /// </summary>
        internal KeyboardLayoutInfo(string filePath, Guid sipClassId, KeyboardHostType type, bool isNumeric, bool hasIME, bool ce6Only,
            bool ce6CabOnly, string hkl, bool isSystemDefault, IList<string> dependentFontFiles, IList<string> dependentFiles, IList<string> fontLinks,
            bool hasPasswordApi, UniscribeModes uniscribeMode, bool supports64BitOs)
        {
            this.filePath = filePath;
            this.name = Path.GetFileNameWithoutExtension(filePath);
            this.isNumeric = isNumeric;
            this.hasIme = hasIME;
            this.ce6Only = ce6Only;
            this.ce6CabOnly = ce6CabOnly;
            this.isSystemDefault = isSystemDefault;
            this.fontLinks = fontLinks;
            this.dependentFiles = dependentFiles;
            this.sipClassId = sipClassId;
            this.dependentFontFiles = dependentFontFiles;
            this.hasPasswordApi = hasPasswordApi;
            this.keyboardHostType = type;
            this.hkl = hkl;
            this.uniscribeMode = uniscribeMode;
            this.supports64BitOs = supports64BitOs;
        }

        #region IKeyboardLayoutInfo Members

        /// <summary>
        /// These members are implemented explicitly, so code holding a KeyboardLayoutInfo variable
        /// must cast it to IKeyboardLayoutInfo to read them.
        /// </summary>
        string IKeyboardLayoutInfo.Name
        {
            get { return Name; }
        }

        string IKeyboardLayoutInfo.FilePath
        {
            get { return FilePath; }
        }


        KeyboardHostType IKeyboardLayoutInfo.KeyboardHost
        {
            get { return KeyboardHost; }
        }

        Guid IKeyboardLayoutInfo.SipClassId
        {
            get { return SipClassId; }
        }

        bool IKeyboardLayoutInfo.IsNumeric
        {
            get { return IsNumeric; }
        }

        bool IKeyboardLayoutInfo.HasIme
        {
            get { return HasIme; }
        }

        bool IKeyboardLayoutInfo.Ce6Only
        {
            get { return Ce6Only; }
        }

        bool IKeyboardLayoutInfo.Ce6CabOnly
        {
            get { return Ce6CabOnly; }
        }

        string IKeyboardLayoutInfo.Hkl
        {
            get { return Hkl; }
        }

        bool IKeyboardLayoutInfo.IsSystemDefault
        {
            get { return IsSystemDefault; }
        }

        IList<string> IKeyboardLayoutInfo.DependentFiles
        {
            get { return DependentFiles; }
        }

        IList<string> IKeyboardLayoutInfo.DependentFontFiles
        {
            get { return DependentFontFiles; }
        }

        IList<string> IKeyboardLayoutInfo.FontLinks
        {
            get { return FontLinks; }
        }

        bool IKeyboardLayoutInfo.HasPasswordApi
        {
            get { return HasPasswordApi; }
        }

        UniscribeModes IKeyboardLayoutInfo.UniscribeMode
        {
            get { return UniscribeMode; }
        }

        /// <summary>
        /// Unlike the other getters, this one reads the field directly, because there is no private
        /// property for it.
        /// </summary>
        bool IKeyboardLayoutInfo.Supports64BitOs
        {
            get { return supports64BitOs; }
        }

        #endregion

        private string Name { get { return name; } }
        private string FilePath { get { return filePath; } }
        private Guid SipClassId { get { return sipClassId; } }
        private KeyboardHostType KeyboardHost { get { return keyboardHostType; } }
        private bool IsNumeric { get { return isNumeric; } }
        private bool HasIme { get { return hasIme; } }
        private bool Ce6Only { get { return ce6Only; } }
        private bool Ce6CabOnly { get { return ce6CabOnly; } }
        private string Hkl { get { return hkl; } }
        private bool IsSystemDefault { get { return isSystemDefault; } }
        private IList<string> DependentFontFiles { get { return dependentFontFiles; } }
        private IList<string> DependentFiles { get { return dependentFiles; } }
        private IList<string> FontLinks { get { return fontLinks; } }
        private bool HasPasswordApi { get { return hasPasswordApi; } }
        private UniscribeModes UniscribeMode { get { return uniscribeMode; } }

        /// <summary>
        /// Returns null when the file does not exist or its root is not a Keyboard element in
        /// constWindowsNamespace. Malformed XML, or attribute values that cannot be parsed, throw
        /// instead of returning null. Every attribute is optional: a missing or empty one keeps the
        /// default assigned just before its check.
        /// </summary>
        public static KeyboardLayoutInfo ParseFile(string filePath)
        {
            if (!File.Exists(filePath))
                return null;

            XDocument doc = XDocument.Load(filePath);
            if (doc == null)
                return null;
            
            //  Read in keyboard information
            XElement keyboardElement = doc.Element(XName.Get("Keyboard", constWindowsNamespace));
            // doc.Element looks only at the top-level element, so a Keyboard element nested deeper
            // in the file is not found and null is returned.
            if (keyboardElement == null)
                return null;                
                
            KeyboardHostType keyboardHost = KeyboardHostType.SoftKeyboard;
            var keyboardHostAttribute = keyboardElement.Attribute("KeyboardHost");
            if (keyboardHostAttribute != null)
            {
                if (!string.IsNullOrEmpty(keyboardHostAttribute.Value))
                {
                    // Matching ignores case, so a value of softkeyboard works. Enum.Parse also
                    // accepts numeric strings, and a name not defined in KeyboardHostType makes it
                    // throw.
                    keyboardHost = (KeyboardHostType)Enum.Parse(typeof(KeyboardHostType), keyboardHostAttribute.Value, true);
                }
            }

            var sipClassIdAttribute = keyboardElement.Attribute("SipClassID");
            Guid sipClassId = Guid.Empty;
            if (sipClassIdAttribute != null)
            {
                if (!string.IsNullOrEmpty(sipClassIdAttribute.Value))
                {
                    // The Guid constructor accepts the usual textual forms, with or without
                    // braces, and throws FormatException for anything else.
                    sipClassId = new Guid(sipClassIdAttribute.Value);
                }
            }

            var hklAttribute = keyboardElement.Attribute("HKL");
            // Defaults to an empty string rather than null, so callers reading Hkl need not check
            // for null when the attribute is absent.
            string hkl = string.Empty;
            if (hklAttribute != null)
            {
                if (!string.IsNullOrEmpty(hklAttribute.Value))
                {
                    hkl = hklAttribute.Value;
                }
            }

            bool isNumeric = false;
            var isNumericAttribute = keyboardElement.Attribute("IsNumeric");
            if (isNumericAttribute != null)
            {
                if (!string.IsNullOrEmpty(isNumericAttribute.Value))
                {
                    // bool.Parse accepts only True or False in any letter case, with surrounding
                    // whitespace allowed. Values such as 1 or yes throw FormatException, and the
                    // same rule applies to every boolean attribute below.
                    isNumeric = bool.Parse(isNumericAttribute.Value);
                }
            }

            bool hasIme = false;
            var hasImeAttribute = keyboardElement.Attribute("HasIme");
            if (hasImeAttribute != null)
            {
                if (!string.IsNullOrEmpty(hasImeAttribute.Value))
                {
                    hasIme = bool.Parse(hasImeAttribute.Value);
                }
            }

            bool ce6Only = false;
            var ce6OnlyAttribute = keyboardElement.Attribute("CE6Only");
            if (ce6OnlyAttribute != null)
            {
                if (!string.IsNullOrEmpty(ce6OnlyAttribute.Value))
                {
                    ce6Only = bool.Parse(ce6OnlyAttribute.Value);
                }
            }

            bool ce6CabOnly = false;
            var ce6CabOnlyAttribute = keyboardElement.Attribute("CE6CabOnly");
            if (ce6CabOnlyAttribute != null)
            {
                if (!string.IsNullOrEmpty(ce6CabOnlyAttribute.Value))
                {
                    ce6CabOnly = bool.Parse(ce6CabOnlyAttribute.Value);
                }
            }

            bool isSystemDefault = false;
            var isSystemDefaultAttribute = keyboardElement.Attribute("IsSystemDefault");
            if (isSystemDefaultAttribute != null)
            {
                if (!string.IsNullOrEmpty(isSystemDefaultAttribute.Value))
                {
                    isSystemDefault = bool.Parse(isSystemDefaultAttribute.Value);
                }
            }

            bool hasPasswordApi = false;
            
            var hasPasswordApiAttribute = keyboardElement.Attribute("HasPasswordApi");
            if (hasPasswordApiAttribute != null)
            {
                if (!string.IsNullOrEmpty(hasPasswordApiAttribute.Value))
                {
                    hasPasswordApi = bool.Parse(hasPasswordApiAttribute.Value);
                }
            }

            var uniscribeModeAttribute = keyboardElement.Attribute("UniscribeMode");
            UniscribeModes uniscribeMode = UniscribeModes.Unknown;
            if (uniscribeModeAttribute != null)
            {
                if (!string.IsNullOrEmpty(uniscribeModeAttribute.Value))
                {
                    // The comparison is exact and case-sensitive, and any other text leaves
                    // Unknown, so a misspelled value is treated as if the attribute were absent
                    // rather than rejected.
                    if (uniscribeModeAttribute.Value == "NeedsUniscribe")
                        uniscribeMode = UniscribeModes.NeedsUniscribe;

                    if (uniscribeModeAttribute.Value == "NotNeedsUniscribe")
                        uniscribeMode = UniscribeModes.NotNeedsUniscribe;
                }
            }

            bool supports64BitOs = false;
            var supports64BitOsAttribute = keyboardElement.Attribute("Supports64BitOs");
            if (supports64BitOsAttribute != null)
            {
                if (!string.IsNullOrEmpty(supports64BitOsAttribute.Value))
                {
                    supports64BitOs = bool.Parse(supports64BitOsAttribute.Value);
                }
            }

            // Each call returns a new list, which is empty when the named container element is
            // absent.
            IList<string> dependentFontFiles = FindOtherFileDependenciesInElement(keyboardElement, "DependentFontFiles", "File");
            IList<string> dependentFiles = FindOtherFileDependenciesInElement(keyboardElement, "DependentFiles", "File");
            IList<string> fontLinks = FindOtherFileDependenciesInElement(keyboardElement, "FontLinks", "FontLink");

            // dependentFontFiles comes before dependentFiles in the constructor, the reverse of
            // the order in which they were just computed. Both are IList<string>, so swapping them
            // would still compile.
            return new KeyboardLayoutInfo(filePath, sipClassId, keyboardHost, isNumeric, hasIme, ce6Only, ce6CabOnly, hkl, isSystemDefault, dependentFontFiles, dependentFiles, fontLinks, hasPasswordApi, uniscribeMode, supports64BitOs);
        }

        //  Finds the values of the named sub elements inside the named child elements of a given element.

        private static List<string> FindOtherFileDependenciesInElement(XElement xElement, string elementName, string subElementName)
        {
            List<string> fileList = new List<string>();

            // Example: for
            // <Keyboard><DependentFiles><File>a.dll</File><File>b.dll</File></DependentFiles></Keyboard>
            // with the names DependentFiles and File, the result is a.dll, b.dll. Only direct
            // children are searched at both levels. Several matching containers are concatenated
            // in document order, children with other names are skipped, duplicates are kept, and
            // Value joins all the text inside an element.
            fileList.AddRange(xElement.Elements().Where(firstElement => firstElement.Name.LocalName == elementName).SelectMany(firstElement => firstElement.Elements(), (firstElement, fileElement) => new { firstElement, fileElement }).Where(c => c.fileElement.Name.LocalName == subElementName).Select(c => c.fileElement.Value));                

            return fileList;
        }

        //  Equals() and GetHashCode() overridden to support IList<KeyboardLayoutInfo>.Contains() used 
        //  in comparing parsed xaml files.

        public override bool Equals(object obj)
        {
            // Two instances are equal when their paths match under the current culture, ignoring
            // case, so C:\A.xaml and c:\a.XAML compare equal even if their other settings differ.
            if (obj is KeyboardLayoutInfo)
                return StringComparer.CurrentCultureIgnoreCase.Compare(this.filePath, ((KeyboardLayoutInfo)obj).filePath) == 0;

            // Here obj is null or not a KeyboardLayoutInfo, so object's reference comparison
            // returns false.
            return base.Equals(obj);
        }

        public override string ToString()
        {
            // Returns the file name without its extension, as derived in the constructor.
            return this.Name;
        }

        public override int GetHashCode()
        {
            // Upper-casing makes paths that differ only in letter case hash alike, matching the
            // paths that Equals treats as equal.
            return this.filePath.ToUpper().GetHashCode();
        }
    }
}
