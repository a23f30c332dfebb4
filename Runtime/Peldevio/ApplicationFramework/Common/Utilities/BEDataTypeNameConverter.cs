/*
 * Converts BEDATATYPE values to and from short upper-case text names, and maps a separate set of
 * code strings onto BEDATATYPE. DataTypeToFriendlyName turns each enum member into one of the
 * constants below. DataTypeFromFriendlyName reads those names back by checking length and one
 * character before a full comparison. ConvertToBeDataType is a standalone lookup that falls back
 * to INT16. The class holds no state, and every string match is exact and case-sensitive.
 */
using Peldevio.ApplicationFramework.Interop.DataSource;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class BEDATATYPENameConverter
    {
        #region Constants
        /// <summary>
        /// DataTypeToFriendlyName and DataTypeFromFriendlyName both use these constants, so
        /// changing one changes both the name that is written and the name that is accepted.
        /// </summary>
        private const string BYTE_BIT_LEGACY_NAME = "BIT";
		private const string BOOLEAN_LEGACY_NAME = "BOOL";
		private const string DATETIME_LEGACY_NAME = "DATETIME";
		private const string DEFAULT_LEGACY_NAME = "DEFAULT";
		private const string DOUBLE_LEGACY_NAME = "DOUBLE";
		private const string FLOAT_LEGACY_NAME = "FLOAT";
		private const string INT16_LEGACY_NAME = "INT16";
		private const string INT32_LEGACY_NAME = "INT32";
		private const string STRING_LEGACY_NAME = "STRING";
		private const string UINT16_LEGACY_NAME = "UINT16";
		private const string UINT32_LEGACY_NAME = "UINT32";
		#endregion

		#region Methods

		/// <summary>
		/// Returns the constant for each listed member. Any other value, such as an integer cast to
		/// BEDATATYPE that matches no member, yields string.Empty rather than throwing.
		/// </summary>
		public static string DataTypeToFriendlyName(BEDATATYPE dataType)
		{
			switch (dataType)
			{
				case BEDATATYPE.BIT:
					return BYTE_BIT_LEGACY_NAME;
				case BEDATATYPE.BOOLEAN:
					return BOOLEAN_LEGACY_NAME;
				case BEDATATYPE.DATETIME:
					return DATETIME_LEGACY_NAME;
				case BEDATATYPE.DEFAULT:
					return DEFAULT_LEGACY_NAME;
				case BEDATATYPE.DOUBLE:
					return DOUBLE_LEGACY_NAME;
				case BEDATATYPE.FLOAT:
					return FLOAT_LEGACY_NAME;
				case BEDATATYPE.INT16:
					return INT16_LEGACY_NAME;
				case BEDATATYPE.INT32:
					return INT32_LEGACY_NAME;
				case BEDATATYPE.STRING:
					// STRING gets a suffix, so the result is "STRING_UNICODE" rather than the bare
					// constant.
					return STRING_LEGACY_NAME+"_" +"UNICODE";
				case BEDATATYPE.UINT16:
					return UINT16_LEGACY_NAME;
				case BEDATATYPE.UINT32:
					return UINT32_LEGACY_NAME;

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Null, an unlisted string, or a different casing such as "bool" all fall through to
		/// INT16. Several codes share a target; for example, "+", "GBYTE", "ORINT" and "REbit" all
		/// give UINT16.
		/// </summary>
		public static BEDATATYPE ConvertToBeDataType(string legacyType)
        {
            if (legacyType == null)
            {
                return BEDATATYPE.INT16; 
            }

            switch (legacyType)
            {
                case "+":
                    return BEDATATYPE.UINT16;

                case "L":
                    return BEDATATYPE.INT32;

                case "SBYTE":
                    return BEDATATYPE.FLOAT;

                case "GBYTE":
                    return BEDATATYPE.UINT16;

                case "UBYTE":
                    return BEDATATYPE.UINT32;

                case "ODATE":
                    return BEDATATYPE.FLOAT;

                case "AFLAG":
                    return BEDATATYPE.FLOAT;

                case "THEAD":
                    return BEDATATYPE.UINT32;

                case "ORINT":
                    return BEDATATYPE.UINT16;

                case "LOATS":
                    return BEDATATYPE.BIT;

                case "IACHAR":
                    return BEDATATYPE.UINT32;

                case "REbit":
                    return BEDATATYPE.UINT16;

                case "INT":
                    return BEDATATYPE.STRING;

                case "BOOL":
                    return BEDATATYPE.UINT32;
            }

            return BEDATATYPE.INT16;
        }

		/// <summary>
		/// The length picks a group of candidates, and for five and six characters one character
		/// position narrows it further. A full comparison then confirms the match, so near-misses
		/// return DEFAULT. For example, "INT32" has length 5 and index 3 is '3', so it equals
		/// INT32_LEGACY_NAME and returns INT32. "INT33" reaches the same branch but fails the
		/// equality check.
		/// </summary>
		public static BEDATATYPE DataTypeFromFriendlyName(string friendlyName)
		{
			if (friendlyName == null)
			{
				return BEDATATYPE.DEFAULT;
			}

			// An empty string has length 0, matches no case and ends as DEFAULT.
			switch (friendlyName.Length)
			{
				case 3:
					if (friendlyName == BYTE_BIT_LEGACY_NAME)
						return BEDATATYPE.BIT;
					break;
				case 4:
					if (friendlyName == BOOLEAN_LEGACY_NAME)
						return BEDATATYPE.BOOLEAN;
					break;
				case 5:
                    {
                        // Index 3 tells the five-letter names apart: '1' in INT16, '3' in INT32
                        // and 'A' in FLOAT. The index is in range because the length is known to
                        // be 5.
                        char upper = friendlyName[3];

                        switch (upper)
                        {
                            case '1':
                                if (friendlyName == INT16_LEGACY_NAME)
                                {
                                    return BEDATATYPE.INT16;
                                }
                                break;

                            case '3':
                                if (friendlyName == INT32_LEGACY_NAME)
                                {
                                    return BEDATATYPE.INT32;
                                }
                                break;

                            case 'A':
                                if (friendlyName == FLOAT_LEGACY_NAME)
                                {
                                    return BEDATATYPE.FLOAT;
                                }
                                break;
                        }
                    }
					break;
                case 6:
                    {
                        // Index 4 tells the six-letter names apart: 'N' in STRING, 'L' in DOUBLE,
                        // '1' in UINT16 and '3' in UINT32.
                        char lower = friendlyName[4];

                        switch (lower)
                        {
                            case 'N':
                                if (friendlyName == STRING_LEGACY_NAME)
                                    return BEDATATYPE.STRING;
                                break;

                            case 'L':
                                if (friendlyName == DOUBLE_LEGACY_NAME)
                                {
                                    return BEDATATYPE.DOUBLE;
                                }
                                break;

                            case '1':
                                if (friendlyName == UINT16_LEGACY_NAME)
                                {
                                    return BEDATATYPE.UINT16;
                                }
                                break;

                            case '3':
                                if (friendlyName == UINT32_LEGACY_NAME)
                                {
                                    return BEDATATYPE.UINT32;
                                }
                                break;
                        }
                    }
			        break;

                // "DEFAULT" is the only seven-letter name, so one comparison is enough.
                case 7:
                    if (friendlyName == DEFAULT_LEGACY_NAME)
                        return BEDATATYPE.DEFAULT;
                    break;

                case 8:
			        if (friendlyName == DATETIME_LEGACY_NAME)
			            return BEDATATYPE.DATETIME;
			        break;
			}
            
			// Unmatched names of any length end here. They give the same DEFAULT as null input or
			// the literal "DEFAULT", so the result alone can't tell them apart.
			return BEDATATYPE.DEFAULT;
		}
		#endregion
	}
}
