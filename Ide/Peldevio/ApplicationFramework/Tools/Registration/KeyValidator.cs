/*
 * Checks registration keys offline by reducing a brand-specific seed and a candidate key to the
 * same short hash and comparing the two. KeyValidator picks the seed: the brand's registration
 * code seed in lower case, with "demokey" appended for demo keys. KeyValidatorBase hashes that
 * seed once, at construction. IsValidKey then rejects empty or listed keys, reads the rest as a
 * hex number and hashes that number the same way.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Registration
{
    public class KeyValidator : KeyValidatorBase
    {
        public KeyValidator(IBrandServiceIde brandService)
            : base(brandService.RegistrationCodeSeed.ToLower())
        {
        }

        public KeyValidator()
            : base(ServiceContainerCF.GetService<IBrandServiceIde>().RegistrationCodeSeed.ToLower())
        {
        }

        public KeyValidator(bool isDemoKey)
            : base(ServiceContainerCF.GetService<IBrandServiceIde>().RegistrationCodeSeed.ToLower() + (isDemoKey ? "demokey" : ""))
        { }
    }

    public class KeyValidatorBase
    {
        private readonly long _key;

        /// <summary>
        /// Keys on this list are always rejected; each entry is compared, ignoring case, with the
        /// candidate after its dashes are removed.
        /// </summary>
        private readonly IList<string> _ignoreKeys = new List<string>
        {
            "E9TZ-NFYV-LVKF-P9A3",
            "K0eizGcpvlnsjVW4gQIYbg==",
            "S8jKCb0FLmBH3XI8pX5odg==",
            "qv02L1zs1kNgTSHEn5R3cA=="
        };

        internal KeyValidatorBase(string seed)
        {
            _key = CreateHash(seed);
        }

        public bool IsValidKey(string registrationKey)
        {
            return IsValid(registrationKey);
        }

        private bool IsValid(string registrationKey)
        {
            if (string.IsNullOrEmpty(registrationKey))
            {
                return false;
            }

            if (IsIgnoredKey(registrationKey))
            {
                return false;
            }

            var registrationHash = GetRegistrationHash(registrationKey);
            return CreateHash(registrationHash) == _key;
        }

        private long GetRegistrationHash(string registrationKey)
        {
            long result;
            
            // Dashes are stripped and the rest is read as one hex number, so "0000-0000-0000-001A"
            // gives 26. Text that isn't hex, or is too long for a long, yields 0 and is then
            // hashed like the number 0.
            return long.TryParse(registrationKey.Replace("-", ""), NumberStyles.HexNumber,
                CultureInfo.InvariantCulture, out result)
                ? result
                : 0;
        }

        private long CreateHash(string seed)
        {
            return CreateHash(Encoding.UTF32.GetBytes(seed));
        }

        private long CreateHash(long seed)
        {
            return CreateHash(BitConverter.GetBytes(seed));
        }

        private long CreateHash(byte[] seedBytes)
        {
            using (var sha512 = new SHA512Managed())
            {
                // The hash is the two bytes at offset 49 of the 64-byte SHA-512 digest, read as a
                // 16-bit value, so every hash lies between -32768 and 32767. Strings are hashed
                // from their UTF-32 bytes, numbers from their eight BitConverter bytes.
                return BitConverter.ToInt16((sha512).ComputeHash(seedBytes), 49);
            }
        }

        private bool IsIgnoredKey(string registrationKey)
        {
            return _ignoreKeys.Any(a => String.Equals(registrationKey.Replace("-", String.Empty), a, StringComparison.OrdinalIgnoreCase));
        }
    }
}
