/*
 * Holds fixed values for the recipe converters: the controller number used for the exception
 * controller, and the suffix codes that mark a tag data source name with a kind of value.
 */
namespace Peldevio.ApplicationFramework.Tools.Recipe.RecipeConverters
{
    public class RecipeConverterConstants
    {
        /// <summary>
        /// ParseAddressToControllerAndTagAddress appends this number to the exception prefix to
        /// build the controller name, while that item's ControllerNumber stays 1.
        /// </summary>
        public const int InternalControllerNumber = 8;

        #region TagDataSourceName
        /// <summary>
        /// Each suffix is an exact, case-sensitive literal, and some are symbols rather than
        /// letters, so anything matching them must compare the whole string.
        /// </summary>
        public const string SuffixTypeFloatWithoutExp = "RD";
        public const string SuffixTypeBcdFloat = "RB";
        public const string SuffixTypeSingleBcd = "SB";
        public const string SuffixTypeLargeBcd = "LB";
        public const string SuffixTypeHex16 = "SH";
        public const string SuffixTypeHex32 = "LH";
        public const string SuffixTypeFloatWithExp = "RF";
        public const string SuffixTypeSeconds16 = "SM";
        public const string SuffixTypeSeconds32 = "LM";
        public const string SuffixTypeUnsigned16 = "+";
        public const string SuffixTypeUnsigned32 = "L+";
        public const string SuffixTypeSigned32 = "L";
        public const string SuffixTypeString = "ST";
        public const string SuffixTypeBit = "BI";
        public const string SuffixTypeArray = "AR";
        #endregion
    }
}
