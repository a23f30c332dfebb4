using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Security;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Utilities;
using Core.Controls.Api.Designer;

namespace Peldevio.ApplicationFramework.Tools.Security
{
    /// <summary>
    /// PasswordComplexity class is a process for validating passwords balanced between security and
    /// convinience
    /// 
    /// Password Complexity Implementation
    /// Passwords to meet the following complexity:
    /// １）At least the configured minimum number of characters, 16 characters at most
    /// ２）Must include upper case characters
    /// ３）Must include lower case characters
    /// ４）Must include digital(numerial) characters
    /// ５）Must include special characets such as '!@#$%^&*()_-+='
    ///
    /// Also cannot repeat the passwords used within a history
    /// </summary>
    public class PasswordComplexity
    {
        // Private member variables
        private readonly ISecurityManager securityManager;
        private readonly ILazy<IPasswordHashingService> passwordHashingService;

        public const int MinPasswordLengthAbsolute = 8;
        public const int MaxPasswordLengthAbsolute = 16;
        public const bool RequireUppercase = true;
        public const bool RequireLowercase = true;
        public const bool RequireDigits = true;
        public const bool RequireSpecialCharacters = true;
        public const string SpecialCharacters = "!@#$%^&*()_+-=[]{}|;:,.<>?/~`";

        /// <summary>
        /// Constructor for the loose-coupled design
        /// </summary>
        public PasswordComplexity(ISecurityManager securityManager, ILazy<IPasswordHashingService> passwordHashingService = null)
        {
            this.securityManager = securityManager;
            this.passwordHashingService = passwordHashingService;
        }

        /// <summary>
        /// Validates per the complexity criteria that has been setup in the construction.
        /// </summary>
        /// <param name="password">Password to be validated</param>
        /// <returns></returns>
        public virtual bool MeetCriteria(string password)
        {
            return ValidatePasswordCriteria(password).IsValid;
        }

        /// <summary>
        /// Asserts the password that is being set is valid according to the complexity criteria that
        /// has been setup in the construction
        /// </summary>
        /// <param name="password">Password to be validated</param>
        public virtual void AssertPasswordCriteria(string password)
        {
            var result = ValidatePasswordCriteria(password);
            if (!result.IsValid)
            {
                throw new PasswordComplexityNotMetException(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Validates password against complexity criteria and returns detailed validation result
        /// </summary>
        /// <param name="password">Password to be validated</param>
        /// <returns>Validation result with detailed error message if invalid</returns>
        private PasswordValidationResult ValidatePasswordCriteria(string password)
        {
            // if the password policy isn't enforced, cannot be less than one
            if (!securityManager.EnforcePasswordPolicy)
            {
                if (password.Length < 1)
                    return new PasswordValidationResult
                    {
                        IsValid = false,
                        ErrorMessage = string.Format(TextsCF.PasswordMustContainAMinimumOfCharacters.GetTranslation(), 1)
                    };

                // if no errors, password is valid
                return new PasswordValidationResult { IsValid = true };
            }

            // otherwise validate per the entire policy
            var errorDetails = new List<string>();

            if (password.Length < securityManager.MinimumPasswordLength)
            {
                errorDetails.Add(string.Format(TextsCF.PasswordMustBeAtLeastCharacters.GetTranslation(), securityManager.MinimumPasswordLength));
            }
            
            if (password.Length > PasswordComplexity.MaxPasswordLengthAbsolute)
            {
                errorDetails.Add(string.Format(TextsCF.PasswordMustNotExceedCharacters.GetTranslation(), PasswordComplexity.MaxPasswordLengthAbsolute));
            }

            // Check upper case
            if (!password.Any(Char.IsUpper))
            {
                errorDetails.Add(TextsCF.PasswordRequiresUppercase.GetTranslation());
            }

            // Check lower case
            if (!Enumerable.Any(password, Char.IsLower))
            {
                errorDetails.Add(TextsCF.PasswordRequiresLowercase.GetTranslation());
            }

            // Check digital(numeral) 
            if (!Enumerable.Any(password, Char.IsDigit))
            {
                errorDetails.Add(TextsCF.PasswordRequiresDigit.GetTranslation());
            }

            // Check special character
            if (!Enumerable.Any(password, c => PasswordComplexity.SpecialCharacters.Contains(c)))
            {
                errorDetails.Add(string.Format(
                    TextsCF.PasswordRequiresSpecialCharacter.GetTranslation(),
                    PasswordComplexity.SpecialCharacters));
            }

            if (errorDetails.Count > 0)
            {
                var mainMessage = TextsCF.PasswordComplexityNotMet.GetTranslation();
                var specificErrors = string.Join(Environment.NewLine, errorDetails.ToArray());
                return new PasswordValidationResult
                {
                    IsValid = false,
                    ErrorMessage = mainMessage + Environment.NewLine + specificErrors
                };
            }

            // if no errors, password is valid
            return new PasswordValidationResult { IsValid = true };
        }

        /// <summary>
        /// Asserts the password, trying to be set has not been used in the configured history count.
        /// </summary>
        /// <param name="password">Pasword to be set </param>
        /// <param name="user">User whose password needs to be validated against</param>
        public virtual void AssertPasswordHistory(string password, ISecurityUser user)
        {
            // if the password policy isn't enforced, skip all history checks
            if (!securityManager.EnforcePasswordPolicy)
            {
                return;
            }
            // Skip password history check if the hashing service is not available
            if (passwordHashingService == null)
            {
                return;
            }
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }
            
            // First check: New password must NOT match current password
            if (user.PasswordHash != null)
            {
                if (passwordHashingService.Value.ValidatePassword(password, user.PasswordHash))
                {
                    throw new PasswordHistoryException(
                        TextsCF.PasswordCannotBeSameAsCurrent.GetTranslation());
                }
            }
            
            // Second check: New password must NOT match any password in history
            var count = securityManager.PasswordHistoryCount;
            if (user.PasswordHistory == null || count <= 0)
            {
                return;
            }

            if (user.PasswordHistory.Count != 0)
            {
                foreach (var passwordHash in user.PasswordHistory.Take(count))
                {
                    if (passwordHashingService.Value.ValidatePassword(password, passwordHash))
                    {
                        throw new PasswordHistoryException(
                            string.Format(TextsCF.PasswordCannotBeReused.GetTranslation(), count));
                    }
                }
            }
        }
    }
}
