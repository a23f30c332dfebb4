/*
 * Declares the naming contract on top of INameCreationServiceCF: overloads create names from a
 * container with a type, prefix or base name, and checks test validity, uniqueness or both, where
 * the boolean checks carry their reason out through a ref string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Creates and validates names. errorText is passed by ref and is filled with the reason when a
    /// name is rejected.
    /// </summary>
    public interface INameCreationService : INameCreationServiceCF
    {
        string CreateName(IContainer container, Type dataType);

        string CreateName(IContainer container, Type dataType, string prefix);

        string CreateName(IContainer container, string name);

        string CreateNameSimple(IContainer container, Type dataType);

        /// <summary>
        /// The comparison argument decides whether two names count as equal, for example with or
        /// without case.
        /// </summary>
        string CreateUniqueName(string name, IEnumerable<string> names, StringComparison comparison);

        bool IsValidName(string name);

        bool IsValidName(string name, ref string errorMessage);

        bool IsValidFileName(string name, ref string errorMessage);

        /// <summary>
        /// The position is passed so that a character's validity can depend on where it stands in
        /// the name.
        /// </summary>
        bool IsValidCharacter(char character, int position);

        void ValidateName(string name);

        string GetValidName(string name);

        bool IsUniqueName(IContainer container, string name);

        bool IsUniqueAndValidName(string name, IContainer container, ref string errorMessage);

        /// <summary>
        /// This overload checks uniqueness against the given names instead of a container.
        /// </summary>
        bool IsUniqueAndValidName(string name, IEnumerable<string> names, ref string errorMessage, StringComparison comparison);

        string RemoveIllegalCharactersInName(string input);

        bool IsValidAndNonReservedName(string name, ref string errorMessage);
    }
}
