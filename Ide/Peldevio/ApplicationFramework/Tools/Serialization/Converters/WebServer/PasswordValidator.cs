/*
 * Accepts a password only when it passes every rule in a fixed list.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.WebServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class PasswordValidator : IPasswordValidator
    {
        private const int MinimumLength = 12;
        private static readonly HashSet<char> SpecialCharacters = new HashSet<char>("!@#$%^&*()_+-=[]\\;',./{}|:\"<>?~`");

        /// <summary>
        /// The whitespace check comes first because All stops at the first false result, so a null
        /// password never reaches the Length and Any checks, which would throw on null.
        /// </summary>
        private static readonly List<Func<string, bool>> Evaluations = new List<Func<string, bool>>
            {
                s => string.IsNullOrWhiteSpace(s) == false,
                s => s.Length >= MinimumLength,
                s => s.Any(char.IsUpper),
                s => s.Any(char.IsLower),
                s => s.Any(char.IsDigit),
                s => s.Any(c => SpecialCharacters.Contains(c))
            };

        /// <summary>
        /// For example, "Abcdefghij1!" has 12 characters, an upper, a lower, a digit and a special
        /// character, so it passes; drop the "!" and the last rule fails.
        /// </summary>
        public bool IsValid(string password)
        {
            return Evaluations.All(func => func(password));
        }
    }
}
