/*
 * A case-insensitive string-to-string settings map keyed by the constants declared below, with
 * helpers that add or overwrite entries and test whether a setting holds TRUE or FALSE. Keys match
 * ignoring case, and stored values are compared culture-invariantly ignoring case, so "true",
 * "True" and "TRUE" all count as TRUE.
 */
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
    internal sealed class SettingsDictionary : Dictionary<string, string>
    {
        public const string DriverFolderKey = @"DRIVERFOLDER";
        public const string CommonFolderKey = @"COMMONFOLDER";
        public const string Style = @"STYLE";
        public const string BrandName = @"BRANDNAME";
        public const string DriverName = @"DRIVERNAME";
        public const string OutputFolder = @"OUTPUTFOLDER";
        public const string MakeZip = @"MAKEZIP";
        public const string MakeHtml = @"MAKEHTML";
        public const string TrueValue = @"TRUE";
        public const string FalseValue = @"FALSE";
        public const string HelpFileName = @"DRIVERCHMHELPFILE";
        public const string HelpVersion = @"HELPVERSIONFILE";

        /// <summary>
        /// The ordinal ignore-case comparer makes "drivername" and "DRIVERNAME" the same key, so a
        /// duplicate differing only in case overwrites the entry through Update.
        /// </summary>
        public SettingsDictionary()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Adds the key when absent and overwrites it otherwise, so calling it twice with one key
        /// never throws.
        /// </summary>
        public void Update(string key, string value)
        {
            if (!this.ContainsKey(key))
            {
                this.Add(key, value);
            }
            else
            {
                this[key] = value;
            }
        }

        /// <summary>
        /// Returns the key itself, not a value, when the key is missing or its value is FALSE; for
        /// example DRIVERNAME="false" gives back "DRIVERNAME", while DRIVERNAME="Acme" gives
        /// "Acme".
        /// </summary>
        public string GetValue(string key)
        {
            if (!this.ContainsKey(key)
                || this.IsValueSetting(key))
            {
                return key;
            }

            return this[key];
        }

        public bool IsValueSetting(string key)
        {
            return this.IsValueSetting(key, FalseValue);
        }

        public bool IsTrueSetting(string key)
        {
            return this.IsValueSetting(key, TrueValue);
        }

        /// <summary>
        /// A missing key yields false here, so an absent setting is neither true nor false.
        /// </summary>
        public bool IsValueSetting(string key, string value)
        {
            return this.ContainsKey(key)
                   && this[key].Equals(value, StringComparison.InvariantCultureIgnoreCase);
        }

        // Keys the help generators read; no code shows their values, so they stand as named.
        public const string DDFPath = nameof(DDFPath);
        public const string DefaultHelpFilePath = nameof(DefaultHelpFilePath);
        public const string HelpFilesFolderPath = nameof(HelpFilesFolderPath);
        public const string SettingsDefaultFilePath = nameof(SettingsDefaultFilePath);
        public const string DeleteTempFiles = nameof(DeleteTempFiles);
    }
}
