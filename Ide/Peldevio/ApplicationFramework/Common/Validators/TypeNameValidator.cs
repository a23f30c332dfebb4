using System;
using System.CodeDom.Compiler;
using System.Linq;
using Microsoft.CSharp;

namespace Peldevio.ApplicationFramework.Common.Validators
{
    /// <summary>
    /// Validates a given type name and makes necessary corrections.
    /// </summary>
    public class TypeNameValidator
    {
        private readonly CodeDomProvider m_CodeDomProvider = new CSharpCodeProvider();

        /// <summary>
        /// Gets a value indicating whether a given type name is valid.
        /// </summary>
        /// <param name="typeName"> The type name that should be validated. </param>
        /// <returns> True when the type name is valid, false otherwise. </returns>
        public bool IsTypeNameValid(string typeName)
        {
            return m_CodeDomProvider.IsValidIdentifier(typeName);
        }

        /// <summary>
        /// Creates a valid type name for a given type name.
        /// </summary>
        /// <param name="typeName"> The type name that should be converted. </param>
        /// <returns> A valid type name for the specified type name. </returns>
        public string CreateValidTypeName(string typeName)
        {
            // Return the type name when it's already valid
            if (IsTypeNameValid(typeName))
            {
                return typeName;
            }

            // Prepare the type name for conversion
            var workingTypeName = typeName != null ? typeName.Trim() : null;

            // Null, empty and all-whitespace names cannot be converted and are rejected here.
            if (string.IsNullOrEmpty(workingTypeName))
            {
                throw new FormatException(@"The type name can not be empty.");
            }

            // Remove whitespace characters from the type name
            workingTypeName = workingTypeName.Replace(' ', '_');

            // Replace all characters that are not allowed in a type name
            workingTypeName = ReplaceInvalidTypeNameChars(workingTypeName);

            // Ensure the type name starts with a valid identifier character
            workingTypeName = EnsureValidFirstChar(workingTypeName);

            // Escape keywords
            workingTypeName = m_CodeDomProvider.CreateValidIdentifier(workingTypeName);

            if (!IsTypeNameValid(workingTypeName))
            {
                // A name that is still invalid after conversion is reported instead of being
                // returned.
                throw new FormatException("Could not create a valid type name for type name '" + typeName);
            }

            return workingTypeName;
        }

        private string ReplaceInvalidTypeNameChars(string typeName)
        {
            // Distinct avoids repeating a Replace for a character that occurs several times, since
            // each Replace already covers every occurrence; for example "a-b.c" becomes "a_b_c".
            foreach (var invalidChar in typeName.Where(IsInvalidTypeNameChar).Distinct())
            {
                typeName = typeName.Replace(invalidChar.ToString(), "_");
            }

            return typeName;
        }

        private string EnsureValidFirstChar(string typeName)
        {
            // Safe to index because the earlier checks leave at least one character.
            var firstChar = typeName[0];

            if (IsValidIdentifierChar(firstChar))
            {
                return typeName;
            }

            // By this point every character is a letter, digit or underscore, so only a leading
            // digit can fail the check; for example "1Form" becomes "_1Form".
            if (char.IsDigit(firstChar))
            {
                // Just escape leading digit
                return @"_" + typeName;
            }

            // Replace leading invalid character
            return @"_" + typeName.Remove(0, 1);
        }

        private bool IsValidTypeNameChar(char ch)
        {
            return IsValidIdentifierChar(ch) || char.IsDigit(ch);
        }

        private bool IsValidIdentifierChar(char ch)
        {
            return char.IsLetter(ch) || ch == '_';
        }

        private bool IsInvalidTypeNameChar(char ch)
        {
            return !IsValidTypeNameChar(ch);
        }
    }
}
