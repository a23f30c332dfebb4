/*
 * Rates password strength, generates passwords and checks which characters they use. One shared
 * Instance loads a dictionary of blacklisted MD5 hashes at construction, from a file in the common
 * application data folder. GetStrength rates any password whose lowercased hash is in that
 * dictionary as VeryWeak. Otherwise it scores the password by character classes and length.
 * GeneratePassword draws random candidates and keeps the strongest one that GetStrength reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Web.Security;
using System.Collections.Concurrent;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common.Security;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Security
{
  public class PasswordValidator
  {
    public const int VeryStrongLength = 14;
    public const string BlacklistFileName = "BlacklistPasswordMD5.xml";
    /// <summary>
    /// Built during type initialization; the private constructor resolves the settings service from
    /// the service container, so that service must be registered before first use.
    /// </summary>
    public static readonly PasswordValidator Instance = new PasswordValidator();

    /// <summary>
    /// The length from which a password can reach the strongest rating (the tooltips' minimum length).
    /// </summary>
    public int MinimumLength => VeryStrongLength;

    /// <summary>
    /// Keys are lowercased MD5 hash strings of lowercased passwords; only key presence is tested,
    /// the int values are not read.
    /// </summary>
    private readonly Dictionary<string, int> _reservedPasswordsByMD5;

    private PasswordValidator()
      : this(ServiceContainerCF.GetService<IFileSettingsServiceIde>())
    { }

    private PasswordValidator(IFileSettingsServiceIde fileSettingsService)
    {
      // open the file and load the list
      string blacklistPath = fileSettingsService.FileNameInCommonApplicationDataFolder("BlacklistPasswordMD5.xml");

      DictionarySerializer<string, int> serializer = new DictionarySerializer<string, int>();

      _reservedPasswordsByMD5 = serializer.Deserialize(blacklistPath);

    }

    public PasswordStrength GetStrength(string password)
    {
      int result = 0;

      // An empty password returns the enum value 0 before any hashing; a null password throws
      // here.
      if (password.Length < 1)
      {
        return 0;
      }

      // Create the MD5 hash of the password and see if it's in the list.
      int _;
      // Both the password and its hash are lowercased, so blacklist matching ignores case:
      // "Password" and "password" produce the same key.
      string hash = Md5Helper.CalculateMd5Hash(password.ToLowerInvariant()).ToLowerInvariant();
      bool inDictionary = _reservedPasswordsByMD5.TryGetValue(hash, out _);

      if (inDictionary)
      {
        return PasswordStrength.VeryWeak;
      }

      if (password.Length < 5)
      {
        return PasswordStrength.VeryWeak;
      }

      if (password.Any(char.IsLower) &&
          password.Any(char.IsUpper))
      {
        result += 1;
      }

      if (password.Any(char.IsDigit))
      {
        result += 1;
      }

      // Only these three characters earn the symbol point; for example "#" or "$" add nothing.
      if (password.IndexOfAny("!@&".ToCharArray()) != -1)
      {
        result += 1;
      }

      // Example: "abcdefgh1" (9 chars) scores 0 for case, 1 for the digit and 0 for length, giving
      // 1; a 14-character mixed-case password with a digit and "!" scores 1+1+1+4 = 7 before the
      // cap to Max.
      if (password.Length >= PasswordValidator.VeryStrongLength)
      {
        result += 4;
      }
      else if (password.Length >= 11)
      {
        result += 1;
      }
      else if (password.Length < 8)
      {
        result -= 1;
      }

      // The score is clamped at the bottom, so "abcdefg" (0 - 1 = -1) becomes VeryWeak; the
      // top is capped at Max.
      if (result < (int)PasswordStrength.VeryWeak)
      {
        result = (int)PasswordStrength.VeryWeak;
      }
      else if (result > (int)PasswordStrength.Max)
      {
        result = (int)PasswordStrength.Max;
      }


      return (PasswordStrength)result;
    }

    public bool IsStrengthSufficient(PasswordStrength strength)
    {
      return strength >= PasswordStrength.Medium;
    }

    public string GeneratePassword(int length = 0)
    {
      // Non-positive lengths fall back to 14, and lengths above 48 are cut to 48.
      if (length <= 0)
      {
        length = VeryStrongLength;
      }
      else if (length > 48)
      {
        length = 48;
      }

      // Passwords of 14 or more characters must reach Max; shorter ones stop once they reach
      // Medium.
      PasswordStrength minimumRequiredStrength = length >= VeryStrongLength
        ? PasswordStrength.Max
        : PasswordStrength.Medium;

      string result = String.Empty;
      PasswordStrength resultStrength = PasswordStrength.VeryWeak;
      int tries = 30;
      while (true)
      {
        // Asks for at least one non-alphanumeric character, but that character may fall outside
        // "!@&" and then earns no symbol point.
        string passwordCandidate = Membership.GeneratePassword(length, 1);
        PasswordStrength candidateStrength = GetStrength(passwordCandidate);

        // store any string that's stronger than the current one
        if (string.IsNullOrEmpty(result) || candidateStrength > resultStrength)
        {
          result = passwordCandidate;
          resultStrength = candidateStrength;
        }

        // if we've hit the minimum required strength, return
        if (resultStrength >= minimumRequiredStrength)
        {
          break;
        }

        // After 30 candidates the strongest one seen is returned even if it is below the target
        // strength.
        if (--tries <= 0)
        {
          break;
        }
      }

      return result;
    }

    public bool ValidatePassword(string password)
    {
      // An empty string passes; any whitespace or control character fails, and a null password
      // throws.
      return password.All(c => char.IsLetterOrDigit(c) || char.IsSymbol(c) || char.IsPunctuation(c));
    }
  }
}
