using System;
using System.IO;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	/// <summary>
	/// Delegate for custom TextReader resolution
	/// </summary>
	public delegate TextReader TextReaderResolverDelegate(string filePath);

	/// <summary>
	/// Delegate for resolving a text writer
	/// </summary>
	public delegate TextWriter TextWriterResolverDelegate(string filePath);

	/// <summary>
	/// Flags that control if the csv import should skip validations
	/// </summary>
	[Flags]
	public enum ResourceItemCsvOptions
	{
		/// <summary>
		/// Each option is a distinct bit, so values can be combined with bitwise OR.
		/// </summary>
		Key = 1,
		ReferenceValue = 2,
		Languages = 4,
		DefaultLanguage = 8,
		/// <summary>
		/// All does not include DefaultLanguage; that flag must be added separately.
		/// </summary>
		All = Key | ReferenceValue | Languages,
		/// <summary>
		/// The reference-text import: reads key, reference text and languages (as All), with its own bit.
		/// </summary>
		SkipReferenceTextFromSource = All | 16,
	}
}
