using System.Text.RegularExpressions;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Helper class that provides methods to detect if a given property name is a DOL path and splits it into its parts.
	/// </summary>
	public static class PropertyNameHelper
	{
		/// <summary>
		/// Matches a word name with up to two bracketed digit indexes, for example "Values[3][7]"
		/// giving "Values", "3" and "7".
		/// </summary>
		private static readonly Regex DolPathRegEx = new Regex(
			@"^(?<PropertyName>\w+)(\[(?<ArrayIndex>\d+)\])?(\[(?<ElementIndex>\d+)\])?$", 
			RegexOptions.Compiled);

		/// <summary>
		/// Returns the property name parts of the given property name.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		/// <param name="propertyNamePart">The property name part.</param>
		/// <param name="arrayIndexPart">The array index part.</param>
		/// <param name="indexPart">The index part.</param>
		/// <returns>Whether the given property name is a DOL path.</returns>
		public static bool GetPropertyName(
			string propertyName,
			out string propertyNamePart,
			out string arrayIndexPart,
			out string indexPart)
		{
			// On no match every out value is an empty string, so callers should test the return
			// value rather than the parts.
			var match = DolPathRegEx.Match(propertyName);

			if (match.Success)
			{
				propertyNamePart = match.Groups["PropertyName"].Value;
			}
			else
			{
				propertyNamePart = string.Empty;
			}

			// A single index such as "Values[3]" fills only the array index part and leaves the
			// element index empty.
			if (match.Success && match.Groups["ArrayIndex"].Success)
			{
				arrayIndexPart = match.Groups["ArrayIndex"].Value;
			}
			else
			{
				arrayIndexPart = string.Empty;
			}

			if (match.Success && match.Groups["ElementIndex"].Success)
			{
				indexPart = match.Groups["ElementIndex"].Value;
			}
			else
			{
				indexPart = string.Empty;
			}

			return match.Success;
		}
	}
}
