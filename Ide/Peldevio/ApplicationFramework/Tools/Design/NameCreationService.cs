/*
 * Generates and checks names for designer components and items: names built from a type name with
 * a numeric suffix that is free in an IContainer, names made unique against a list of strings, and
 * checks against identifier rules, reserved names and file-name limits. The members of
 * INameCreationService, INameCreationServiceCF and the designer serialization interface all
 * delegate to the same private methods, so behaviour stays identical whichever interface a caller
 * uses. Reserved-name sets and a length rule come from the naming constraints given to the
 * constructor. The only state that changes between calls is the per-base-name counter dictionary
 * used by CreateNameSimple, which persists for the life of the instance.
 */
using Peldevio.ApplicationFramework.Common.Validators;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using INameCreationServiceDsign = System.ComponentModel.Design.Serialization.INameCreationService;
using System.Diagnostics;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;
using System.IO;

#pragma warning disable 1591
namespace Peldevio.ApplicationFramework.Tools.Design
{
    /// <summary>
    /// Creates and verifies names for objects
    /// </summary>
    public sealed class NameCreationService : INameCreationService, INameCreationServiceDsign
    {
        /// <summary>
        /// The lazy first group leaves every trailing digit to the second group, so "Motor12"
        /// splits into "Motor" and "12". Any non-empty string matches, with an empty digit group
        /// when there are no trailing digits.
        /// </summary>
        private static readonly Regex TrailingNumberRegex;
        /// <summary>
        /// Maps a base name to the last suffix CreateNameSimple handed out for it. Only
        /// CreateNameSimple and GetNextSimpleName read or write it, and entries are never cleared,
        /// so suffixes keep rising for the life of the instance.
        /// </summary>
        private readonly Dictionary<string, int> m_NameCounters;
        /// <summary>
        /// The C# provider is used to judge single characters in IsValidCharacter and to adjust
        /// identifiers in RemoveIllegalCharactersInName.
        /// </summary>
        private readonly CodeDomProvider m_CodeDomProvider;
        private readonly INamingConstraints m_NamingConstraints;

        static NameCreationService()
        {
            TrailingNumberRegex = new Regex("(.*?)([0-9]*)$", RegexOptions.Compiled);
        }

        /// <summary>
        /// Creates a new NameCreationService
        /// </summary>
        /// <param name="namingConstraints">Naming constraints.</param>
        public NameCreationService(params INamingConstraints[] namingConstraints)
        {
            Assert.IsNotNull(namingConstraints, "namingConstraints");

            // Exactly one constraint object is used directly. Zero or several are wrapped, so an
            // empty array yields empty reserved-name sets and a length rule that always passes,
            // because All over an empty sequence is true.
            m_NamingConstraints = (namingConstraints.Length != 1) ? new CombinedNamingConstraints(namingConstraints) : namingConstraints.First();
            m_NameCounters = new Dictionary<string, int>();
            m_CodeDomProvider = CodeDomProvider.CreateProvider("CSharp");
        }

        /// <summary>
        /// Returns the part before any trailing digits and outputs those digits as a number. A name
        /// without digits, or a null or empty name, is returned unchanged with number 1. For
        /// example, "Valve" gives "Valve" and 1, and "Valve007" gives "Valve" and 7.
        /// </summary>
        private static string SplitTrailingNumber(string name, out BigInteger number)
        {
            Match match = MatchTrailingNumber(name);

            number = 1;

            // The pattern also matches a name without trailing digits (with an empty digit
            // group), which keeps the default start value.
            if (!match.Success || match.Groups[2].Length == 0)
            {
                return name;
            }

            string result = match.Groups[1].Value;
            // BigInteger avoids overflow on long digit runs.
            number = BigInteger.Parse(match.Groups[2].Value);

            return result;
        }

        /// <summary>
        /// Hands out baseName_0 the first time a base name is seen and stores 0. Each later call
        /// adds one to the stored counter, so the sequence runs Tank_0, Tank_1, Tank_2. The
        /// container is not consulted here; CreateNameSimple checks the result.
        /// </summary>
        private string GetNextSimpleName(string baseName)
        {
            int counter = 0;

            if (!m_NameCounters.ContainsKey(baseName))
            {
                m_NameCounters.Add(baseName, 0);
                return string.Format("{0}_{1}", baseName, counter);
            }

            counter = m_NameCounters[baseName] + 1;
            m_NameCounters[baseName] = counter;

            return string.Format("{0}_{1}", baseName, counter);
        }

        private static Match MatchTrailingNumber(string name)
        {
            // Match.Empty reports Success as false, which sends SplitTrailingNumber down its
            // no-digits path for null or empty input.
            return string.IsNullOrEmpty(name) ? Match.Empty : TrailingNumberRegex.Match(name);
        }

        private static bool IsUniqueName(IContainer container, string name)
        {
            // A name counts as unique when the container's Components indexer finds no component
            // with that name. A non-null container is required.
            return (container.Components[name] == null) ? true : false;
        }

        private static bool IsUniqueInNames(IEnumerable<string> names, string name, StringComparison comparison = StringComparison.CurrentCulture)
        {
            // Returns true for an empty sequence. Only exact matches under the given comparison
            // count as clashes, and the default is culture-sensitive and case-sensitive.
            return names.All(existingName => !existingName.Equals(name, comparison));
        }

        /// <summary>
        /// Runs the identifier checks of IsValidName first, then rejects names in the
        /// application-reserved set. The lowercased name is looked up, so a match depends on that
        /// set holding lowercase entries or using a case-insensitive comparer.
        /// </summary>
        private bool IsValidAndNonReservedName(string name, ref string errorMessage)
        {
            if (!IsValidName(name, ref errorMessage))
            {
                return false;
            }
            else if (m_NamingConstraints.ReservedApplicationNames.Contains(name.ToLower()))
            {
                errorMessage = string.Format(TextsIde.ReservedNameErrorMessage, name);
                return false;
            }

            return true;
        }

        private bool IsFileNameLengthValid(string name, ref string errorMessage)
        {
            // Names up to 209 characters pass this first test (209 + 67 = 276). A 210-character
            // name fails it at once with the NameTooLong message, and the constraints are never
            // asked.
            if (name.Length + 67 <= 276)
            {
                // The constraints decide the final verdict from the name length and the two fixed
                // values passed here; a refusal yields the PathTooLong message.
                if (!m_NamingConstraints.IsNameLengthValid(name.Length, 84, 67))
                {
                    errorMessage = string.Format(TextsIde.PathTooLong, 277);
                    return false;
                }

                return true;
            }
            else
            {
                errorMessage = string.Format(TextsIde.NameTooLong, 62);
                return false;
            }
        }

        private string CreateName(IContainer container, Type dataType)
        {
            return CreateName(container, dataType, string.Empty);
        }

        /// <summary>
        /// Drops everything from the last underscore of the type name, adds the prefix, and appends
        /// _1, _2 and so on until the container has no component with that name. For example, with
        /// type "Tank_V2", prefix "p" and an existing "pTank_1", the result is "pTank_2".
        /// </summary>
        private string CreateName(IContainer container, Type dataType, string prefix)
        {
            int underscoreIndex = -1;
            string baseName = dataType.Name;
            underscoreIndex = baseName.LastIndexOf('_');
            if (underscoreIndex > -1)
            {
                baseName = baseName.Remove(underscoreIndex);
            }

            baseName = prefix + baseName;
            // Without a container there is nothing to compare against, so the bare base name is
            // returned with no suffix.
            if (container == null)
            {
                return baseName;
            }

            var suffix = 0;
            string name;
            // Counting always restarts at 1, so gaps left by removed components are filled again.
            // The loop has no upper bound and ends at the first free suffix.
            do
            {
                suffix++;
                name = string.Format("{0}_{1}", baseName, suffix);
            } while (!IsUniqueName(container, name));

            return name;
        }

        /// <summary>
        /// Unlike CreateName, no prefix is applied and the first candidate comes from the stored
        /// counter, which starts at _0. When that candidate is taken, a scan from _1 finds the
        /// lowest free suffix and stores it as the new counter.
        /// </summary>
        private string CreateNameSimple(IContainer container, Type dataType)
        {
            int underscoreIndex = -1;
            string baseName = dataType.Name;
            underscoreIndex = baseName.LastIndexOf('_');
            if (underscoreIndex > -1)
            {
                baseName = baseName.Remove(underscoreIndex);
            }

            if (container == null)
            {
                return baseName;
            }

            string name = GetNextSimpleName(baseName);
            var suffix = 0;
            // Trace: the first call for "Tank" proposes Tank_0. If Tank_0 and Tank_1 already
            // exist, the scan stops at Tank_2 and stores 2, so the next call proposes Tank_3.
            if (!IsUniqueName(container, name))
            {

                while (true)
                {
                    suffix++;
                    name = string.Format("{0}_{1}", baseName, suffix);

                    if (IsUniqueName(container, name))
                    {
                        break;
                    }
                }

                m_NameCounters.Remove(baseName);
                m_NameCounters.Add(baseName, suffix);
            }

            return name;
        }

        /// <summary>
        /// A null or empty name yields an empty string. A null list returns the name untouched,
        /// with no validation or uniqueness search.
        /// </summary>
        private string CreateUniqueName(string name, IEnumerable<string> names, StringComparison comparison)
        {
            if (string.IsNullOrEmpty(name))
            {
                return string.Empty;
            }

            if (names != null)
            {
                string errorMessage = string.Empty;
                // Copying the names once means the predicate, which can run up to 100 times, scans
                // a fixed list instead of re-enumerating the caller's sequence.
                List<string> existingNames = names.ToList();
                name = new TypeNameValidator().CreateValidTypeName(name);
                // Each candidate must pass the identifier, reserved-name and uniqueness checks.
                // The error text of the last rejected candidate stays in the captured local and is
                // not returned.
                Predicate<string> allElementsEqual = (candidate) => this.IsUniqueAndValidName(candidate, existingNames, ref errorMessage, comparison);
                return FindUniqueName(name, allElementsEqual, true);
            }

            return name;
        }

        /// <summary>
        /// Tries the name itself first when tryNameFirst is set, then base plus counter, starting
        /// from the name's own trailing number or 1. For example, "Pump3" with Pump3 and Pump4
        /// taken tries Pump3, Pump3, Pump4, then returns Pump5.
        /// </summary>
        private string FindUniqueName(string name, Predicate<string> isUnique, bool tryNameFirst)
        {
            string baseName = SplitTrailingNumber(name, out BigInteger number);

            string candidate = ((tryNameFirst) ? name : string.Empty);
            int attempts = 0;
            // An empty candidate is never tested, so when tryNameFirst is false the loop always
            // starts by building one from the base and number.
            while (string.IsNullOrEmpty(candidate) || !isUnique(candidate))
            {
                candidate = baseName + number;
                number++;
                attempts++;

                // The 100th generated candidate is built but never tested, so at most 99 generated
                // candidates are checked before null is returned. Callers receive null, not an
                // exception.
                if (attempts > 99)
                {
                    return null;
                }
            }

            return candidate;
        }

        /// <summary>
        /// Throws an ArgumentException whose message is the InvalidNameException text followed
        /// directly by the name. The name is checked against identifier rules and system-reserved
        /// names only.
        /// </summary>
        private void ValidateName(string name)
        {
            if (!IsValidName(name))
            {
                throw new ArgumentException(TextsIde.InvalidNameException + name);
            }
        }

        /// <summary>
        /// Removes only the six listed characters from an invalid name. The result is not checked
        /// again and can still be invalid.
        /// </summary>
        private string GetValidName(string name)
        {
            if (IsValidName(name))
            {
                return name;
            }

            name = name.Replace(" ", string.Empty);
            name = name.Replace("!", string.Empty);
            name = name.Replace("\"", string.Empty);
            name = name.Replace("§", string.Empty);
            name = name.Replace("$", string.Empty);
            name = name.Replace("%", string.Empty);

            return name;
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: identifier rules, then
        /// reserved names, then uniqueness in the container. Only the failing check writes
        /// errorMessage.
        /// </summary>
        private bool IsUniqueAndValidName(string name, IContainer container, ref string errorMessage)
        {
            if (!IsValidAndNonReservedName(name, ref errorMessage))
            {
                return false;
            }
            else if (!IsUniqueName(container, name))
            {
                errorMessage = string.Format(TextsIde.NameNotUnique, name);
                return false;
            }

            return true;
        }

        private bool IsUniqueAndValidName(string name, IEnumerable<string> names, ref string errorMessage, StringComparison comparison = StringComparison.CurrentCulture)
        {
            if (!IsValidAndNonReservedName(name, ref errorMessage))
            {
                return false;
            }
            else if (!IsUniqueInNames(names, name, comparison))
            {
                errorMessage = string.Format(TextsIde.NameNotUnique, name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The checks run in this order: empty, system-reserved (lowercased lookup), then
        /// TypeNameValidator. errorMessage is written only on failure; a valid name leaves the
        /// caller's value unchanged.
        /// </summary>
        private bool IsValidName(string name, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(name))
            {
                errorMessage = TextsIde.NameMustNotBeEmpty;
                return false;
            }
            else if (m_NamingConstraints.ReservedSystemNames.Contains(name.ToLower()))
            {
                errorMessage = string.Format(TextsIde.ReservedNameErrorMessage, name);
                return false;
            }
            else if (!new TypeNameValidator().IsTypeNameValid(name))
            {
                errorMessage = TextsIde.NameIsReservedOrContainsInvalidChars;
                return false;
            }

            return true;
        }

        /// <summary>
        /// The length check runs before the character check, so a name that is both too long and
        /// has characters Path rejects reports the length message.
        /// </summary>
        private bool IsValidFileName(string name, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(name))
            {
                errorMessage = TextsIde.NameMustNotBeEmpty;
                return false;
            }

            if (!IsFileNameLengthValid(name, ref errorMessage))
            {
                return false;
            }
            else if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                errorMessage = TextsIde.NameIsReservedOrContainsInvalidChars;
                return false;
            }

            return true;
        }

        private bool IsValidName(string name)
        {
            string errorMessage = string.Empty;
            return IsValidName(name, ref errorMessage);
        }

        /// <summary>
        /// A digit is refused only at position 0. Any other character is accepted when, on its own,
        /// it forms a valid C# identifier, so letters and underscore pass while punctuation and
        /// spaces do not.
        /// </summary>
        private bool IsValidCharacter(char character, int position)
        {
            bool isDigit = char.IsDigit(character);

            if (position == 0 && isDigit)
            {
                return false;
            }

            return (isDigit || m_CodeDomProvider.IsValidIdentifier(character.ToString())) ? true : false;
        }

        /// <summary>
        /// Tries three stages and stops at the first that helps: the input unchanged if valid, then
        /// the provider's CreateValidIdentifier result if valid, then a copy with each character
        /// refused by IsValidCharacter replaced by an underscore. The last stage is returned
        /// without a further check. For example, "1a b" becomes "_a_b".
        /// </summary>
        private string RemoveIllegalCharactersInName(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            else if (IsValidName(input))
            {
                return input;
            }

            string identifier = m_CodeDomProvider.CreateValidIdentifier(input);
            if (IsValidName(identifier))
            {
                return identifier;
            }

            var stringBuilder = new StringBuilder(identifier);
            for (int i = 0; i < stringBuilder.Length; i++)
            {
                char c = stringBuilder[i];
                if (!IsValidCharacter(c, i))
                {
                    stringBuilder[i] = '_';
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Method that generates the name. 
        /// </summary>
        /// <param name="container">The container in which the component is located to keep the names unique.</param>
        /// <param name="dataType">Object to create the name from.</param>
        /// <returns>Returns the created name.</returns>
        [DebuggerStepThrough]
        string INameCreationService.CreateName(IContainer container, Type dataType)
        {
            return CreateName(container, dataType);
        }

        /// <inheritdoc cref="INameCreationService.CreateName(IContainer, Type, string)"/>
        [DebuggerStepThrough]
        string INameCreationService.CreateName(IContainer container, Type dataType, string prefix)
        {
            return CreateName(container, dataType, prefix);
        }

        /// <inheritdoc cref="INameCreationService.CreateName(IContainer, string)"/>
        [DebuggerStepThrough]
        string INameCreationService.CreateName(IContainer container, string name)
        {
            // With tryNameFirst false, a name without trailing digits is never returned bare:
            // "Motor" yields Motor1 or higher. A name with trailing digits such as "Motor5" is
            // still tried first as Motor5.
            Predicate<string> allElementsEqual = (candidate) => IsUniqueName(container, candidate);
            return FindUniqueName(name, allElementsEqual, false);
        }

        /// <summary>
        /// Forwards to CreateNameSimple, so the call advances the per-base-name counter.
        /// </summary>
        [DebuggerStepThrough]
        string INameCreationService.CreateNameSimple(IContainer container, Type dataType)
        {
            return CreateNameSimple(container, dataType);
        }

        /// <inheritdoc cref="INameCreationService.CreateUniqueName(string, IEnumerable{string}, StringComparison)"/>
        [DebuggerStepThrough]
        string INameCreationService.CreateUniqueName(string name, IEnumerable<string> names, StringComparison comparison)
        {
            return CreateUniqueName(name, names, comparison);
        }

        /// <summary>
        /// Checks if the given name is a valid code identifier.
        /// </summary>
        /// <param name="name">Name that should be checked.</param>
        /// <returns>True, if the name is a valid name. False if not.</returns>
        [DebuggerStepThrough]
        bool INameCreationService.IsValidName(string name)
        {
            return IsValidName(name);
        }

        /// <inheritdoc cref="INameCreationService.IsValidName(string, ref string)"/>
        [DebuggerStepThrough]
        bool INameCreationService.IsValidName(string name, ref string errorMessage)
        {
            return IsValidName(name, ref errorMessage);
        }

        /// <summary>
        /// Forwards to the file-name check: empty test, then length rules from the constraints,
        /// then characters Path reports as invalid for file names.
        /// </summary>
        [DebuggerStepThrough]
        bool INameCreationService.IsValidFileName(string name, ref string errorMessage)
        {
            return IsValidFileName(name, ref errorMessage);
        }

        /// <inheritdoc cref="INameCreationService.IsValidCharacter(char, int)"/>
        [DebuggerStepThrough]
        bool INameCreationService.IsValidCharacter(char character, int position)
        {
            return IsValidCharacter(character, position);
        }

        /// <summary>
        /// Validates the name.
        /// </summary>
        /// <param name="name">Name that shall be validated.</param>
        [DebuggerStepThrough]
        void INameCreationService.ValidateName(string name)
        {
            ValidateName(name);
        }

        /// <inheritdoc cref="INameCreationService.GetValidName(string)"/>
        [DebuggerStepThrough]
        string INameCreationService.GetValidName(string name)
        {
            return GetValidName(name);
        }

        /// <inheritdoc cref="INameCreationService.IsUniqueName(IContainer, string)"/>
        [DebuggerStepThrough]
        bool INameCreationService.IsUniqueName(IContainer container, string name)
        {
            return IsUniqueName(container, name);
        }

        /// <inheritdoc cref="INameCreationService.IsUniqueAndValidName(string, IContainer, ref string)"/>
        [DebuggerStepThrough]
        bool INameCreationService.IsUniqueAndValidName(string name, IContainer container, ref string errorMessage)
        {
            return IsUniqueAndValidName(name, container, ref errorMessage);
        }

        /// <inheritdoc cref="INameCreationService.IsUniqueAndValidName(string, IEnumerable{string}, ref string, StringComparison)"/>
        [DebuggerStepThrough]
        bool INameCreationService.IsUniqueAndValidName(string name, IEnumerable<string> names, ref string errorMessage, StringComparison comparison)
        {
            return IsUniqueAndValidName(name, names, ref errorMessage, comparison);
        }

        /// <summary>
        /// Used to remove illegal characters from the name.
        /// </summary>
        /// <param name="input">Name.</param>
        /// <returns>The corrected name.</returns>
        [DebuggerStepThrough]
        string INameCreationService.RemoveIllegalCharactersInName(string input)
        {
            return RemoveIllegalCharactersInName(input);
        }

        /// <inheritdoc cref="INameCreationService.IsValidAndNonReservedName(string, ref string)"/>
        [DebuggerStepThrough]
        bool INameCreationService.IsValidAndNonReservedName(string name, ref string errorMessage)
        {
            return IsValidAndNonReservedName(name, ref errorMessage);
        }

        #region IF (CF)

        /// <summary>
        /// These members give INameCreationServiceCF callers the same private logic as the
        /// INameCreationService members above.
        /// </summary>
        string INameCreationServiceCF.CreateName(IContainer container, Type dataType) => CreateName(container, dataType);

        string INameCreationServiceCF.CreateName(IContainer container, Type dataType, string prefix) => CreateName(container, dataType, prefix);

        /// <summary>
        /// Casting to INameCreationService routes the call through the explicit string overload,
        /// keeping the tryNameFirst false behaviour.
        /// </summary>
        string INameCreationServiceCF.CreateName(IContainer container, string basedOn) => ((INameCreationService)this).CreateName(container, basedOn);

        string INameCreationServiceCF.CreateNameSimple(IContainer container, Type dataType) => CreateNameSimple(container, dataType);

        /// <summary>
        /// The list is compared with the culture-sensitive default, as in IsUniqueAndValidName.
        /// </summary>
        string INameCreationServiceCF.CreateUniqueName(string name, IList<string> comparerList) => CreateUniqueName(name, comparerList, StringComparison.CurrentCulture);

        bool INameCreationServiceCF.IsValidName(string name) => IsValidName(name);

        bool INameCreationServiceCF.IsValidName(string name, ref string errorText) => IsValidName(name, ref errorText);

        /// <summary>
        /// Identifier validity is checked before length. Because &amp;&amp; short-circuits,
        /// errorText describes only the first failing check.
        /// </summary>
        bool INameCreationServiceCF.IsNameValidBasedOnNotNullCharactersAndLength(string name, ref string errorText) => IsValidName(name, ref errorText) && IsFileNameLengthValid(name, ref errorText);

        bool INameCreationServiceCF.IsValidCharacter(char character, int position) => IsValidCharacter(character, position);

        void INameCreationServiceCF.ValidateName(string name) => ValidateName(name);

        bool INameCreationServiceCF.IsUniqueName(IContainer container, string name) => IsUniqueName(container, name);

        bool INameCreationServiceCF.IsUniqueAndValidName(string name, IContainer container, ref string errorText) => IsUniqueAndValidName(name, container, ref errorText);

        string INameCreationServiceCF.RemoveIllegalCharactersInName(string name) => RemoveIllegalCharactersInName(name);

        /// <summary>
        /// Each access builds a new list from the set, so changes a caller makes to the list do not
        /// reach the constraints.
        /// </summary>
        IList<string> INameCreationServiceCF.ReservedSystemNames => m_NamingConstraints.ReservedSystemNames.ToList();

        /// <summary>
        /// Exposes the application-reserved names under the INameCreationServiceCF property name,
        /// as a fresh list on each access.
        /// </summary>
        IList<string> INameCreationServiceCF.ReservedApplicationConstants => m_NamingConstraints.ReservedApplicationNames.ToList();

        #endregion IF (CF)

        #region IF (Design)

        /// <summary>
        /// The designer serialization interface shares CreateName(container, type), so a designer
        /// gets the same _1, _2 suffixing as other callers.
        /// </summary>
        [DebuggerStepThrough]
        string INameCreationServiceDsign.CreateName(IContainer container, Type dataType)
        {
            return CreateName(container, dataType);
        }

        [DebuggerStepThrough]
        bool INameCreationServiceDsign.IsValidName(string name)
        {
            return IsValidName(name);
        }

        [DebuggerStepThrough]
        void INameCreationServiceDsign.ValidateName(string name)
        {
            // The designer path also throws ArgumentException for invalid names, through the
            // shared ValidateName.
            ValidateName(name);
        }

        #endregion IF (Design)

        #region Private Classes

        /// <summary>
        /// Merges several constraint objects. A name is reserved if any of them reserves it, and a
        /// length is valid only if all of them accept it.
        /// </summary>
        private sealed class CombinedNamingConstraints : INamingConstraints
        {
            private readonly IEnumerable<INamingConstraints> m_NamingConstraints;
            private readonly Lazy<ISet<string>> m_ReservedSystemNames;
            private readonly Lazy<ISet<string>> m_ReservedApplicationNames;

            public CombinedNamingConstraints(IEnumerable<INamingConstraints> namingConstraints)
            {
                m_NamingConstraints = namingConstraints;
                // Lazy defers building each merged set until its first use and then reuses it, so
                // later changes in the inner constraints' sets are not seen.
                m_ReservedSystemNames = new Lazy<ISet<string>>(CollectReservedSystemNames);
                m_ReservedApplicationNames = new Lazy<ISet<string>>(CollectReservedApplicationNames);
            }

            public ISet<string> ReservedSystemNames
            {
                get
                {
                    return m_ReservedSystemNames.Value;
                }
            }

            public ISet<string> ReservedApplicationNames
            {
                get
                {
                    return m_ReservedApplicationNames.Value;
                }
            }

            public bool IsNameLengthValid(int nameLength, int maxNameLength, int pathLength)
            {
                // Asks every inner constraint and stops at the first refusal. With no inner
                // constraints the result is true.
                return m_NamingConstraints.All(constraints => constraints.IsNameLengthValid(nameLength, maxNameLength, pathLength));
            }

            private ISet<string> CollectReservedSystemNames()
            {
                // Flattens the system-reserved names of every inner constraint, drops duplicates
                // and collects them into one set; the set's comparer decides how case is handled.
                return m_NamingConstraints.SelectMany(constraints => constraints.ReservedSystemNames).Distinct().ToSet();
            }

            private ISet<string> CollectReservedApplicationNames()
            {
                // Builds the application-reserved set the same way, as the union of every inner
                // constraint's names.
                return m_NamingConstraints.SelectMany(constraints => constraints.ReservedApplicationNames).Distinct().ToSet();
            }
        }

        #endregion Private Classes
    }
}
