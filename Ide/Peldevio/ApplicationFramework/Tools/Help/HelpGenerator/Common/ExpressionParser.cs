/*
 * Turns a help source file into a section tree. The cleaned lines are walked once: bracketed
 * directive lines control inclusion, nested files and setting definitions, and plain lines are
 * buffered as content. Each heading line writes the buffered text into the current code section
 * and opens a new child of the parent passed to Parse. Parse must be the entry point, because it
 * sets the two section fields that every flush needs and clears them afterwards.
 */
namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Cleaner;
	using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html;

	internal sealed class ExpressionParser
	{
		/// <summary>
		/// Group 1 is the heading level, group 2 the anchor name without its optional quotes and
		/// group 3 the heading text, so &lt;h2&gt;&lt;a name="intro"&gt;Intro&lt;/h2&gt; gives 2,
		/// intro and Intro.
		/// </summary>
		private const string HeadingPattern = "<h(\\d)><a name\\s?=\\s?(?:\"?)(.+?)(?:\"?)>(.+)<\\/h(\\d)>";

		private readonly SettingsDictionary settings;

		private readonly FilePathCache cache;

		private readonly FileCleaner cleaner;

		private readonly HtmlReplace replace;

		private List<string> code;

		/// <summary>
		/// The parent that receives every section opened by a heading; it is set only during Parse.
		/// </summary>
		private Section currentSection;

		/// <summary>
		/// The section whose Content receives the next flush; it starts as the parent, so text
		/// before the first heading goes into the parent itself.
		/// </summary>
		private Section currentCodeSection;

		public ExpressionParser(SettingsDictionary settings, FilePathCache cache, HtmlReplace replace)
		{
			this.settings = settings;
			this.replace = replace;
			this.Code = new List<string>();
			this.CurrentSection = null;
			this.CurrentCodeSection = null;
			this.cleaner = new FileCleaner();
			this.cache = cache;
		}

		/// <summary>
		/// Returns the same object passed in, after its Content is overwritten with the text before
		/// the first heading and one subsection is appended per heading.
		/// </summary>
		public Section Parse(string fileName, Section parentSection)
		{
			this.currentSection = parentSection;
			this.CurrentCodeSection = this.CurrentSection;

			this.BufferFile(fileName);

			// Writes out the lines after the last heading, since no later heading will flush them.
			this.AddCodeblock();

			Section section = this.CurrentSection;
			this.CurrentSection = null;
			this.CurrentCodeSection = null;

			return section;
		}

		private List<string> Code
		{
			get => this.code;
			set => this.code = value;
		}

		private Section CurrentSection
		{
			get => this.currentSection;
			set => this.currentSection = value;
		}

		private Section CurrentCodeSection
		{
			get => this.currentCodeSection;
			set => this.currentCodeSection = value;
		}

		private void BufferFile(string fileName)
		{
			// A name the cache cannot resolve is skipped, so a missing nested file adds nothing.
			if (!this.cache.ContainsFile(fileName, this.settings, true))
			{
				return;
			}

			string path = this.cache.GetPath(fileName, this.settings, true);
			Encoding encoding = FileHelper.GetFileEncoding(path);

			string[] contents = File.ReadAllLines(path, encoding);

			contents = this.cleaner.CleanUpFile(contents).ToArray();

			_ = this.ExpandFile(contents, fileName, 0, true);
		}

		/// <summary>
		/// Returns the index where the walk stopped: the Literal directive that closes an Include,
		/// or the line count. While multi is false, content lines and the Code, AddCode and
		/// AddStartCode directives are ignored; EndInclude flips multi, which works as an else
		/// branch.
		/// </summary>
		private int ExpandFile(string[] contents, string fileName, int start, bool multi)
		{
			int x;

			for (x = start; x < contents.Count(); x++)
			{
				string content = contents[x].TrimEnd();

				if (!content.TrimStart().StartsWith(LiteralStrings.Comment))
				{
					if (!content.StartsWith(LiteralStrings.LineFeed) && multi)
					{
						content = content.Replace(LiteralStrings.CarriageReturn, LiteralStrings.Comment);

						if (!this.Codeblock(content))
						{
							this.Code.Add(content);
						}
					}

					continue;
				}

				content = content.TrimStart();

				// Splits into at most three non-empty parts on brackets; args[0] is the text
				// before the first bracket and is matched case-insensitively against the directive
				// names.
				List<string> args = content.Split(new[] { '[', ']' }, 3, System.StringSplitOptions.RemoveEmptyEntries).ToList();

				string type = args[0].ToLower(CultureInfo.InvariantCulture);

				if (type == LiteralStrings.Literal)
				{
					return x;
				}

				if (type == LiteralStrings.Include)
				{
					// The nested call consumes the lines up to its closing Literal, so the loop
					// resumes right after it.
					x = this.ExpandFile(contents, fileName, x + 1, this.EvaluateCondition(args));
					continue;
				}

				if (type == LiteralStrings.EndInclude)
				{
					multi = !multi;
					continue;
				}

				if (type == LiteralStrings.MarkCode)
				{
					if (multi && args.Count < 2)
					{
						throw new InvalidOperationException(
							string.Format(CultureInfo.InvariantCulture, "Insufficient parameter in Code at line {0} for file {1} with\r\n{2}", x, fileName, content));
					}
					else if (multi)
					{
						// The last argument names another file, which is expanded in place into
						// the same buffer and sections.
						this.BufferFile(args[args.Count - 1]);
					}

					continue;
				}

				if (type == LiteralStrings.AddCode)
				{
					if (multi && args.Count < 3)
					{
						// With only a key, the value defaults to LiteralStrings.Code.
						this.AddCodeblock(args[1], LiteralStrings.Code, true);
						continue;
					}

					if (!multi)
					{
						continue;
					}

					this.AddCodeblock(args[1], args[2], true);

					continue;
				}

				if (type == LiteralStrings.AddStartCode)
				{
					if (multi && args.Count < 3)
					{
						this.AddCodeblock(args[1], LiteralStrings.Code, false);
						continue;
					}

					if (!multi)
					{
						continue;
					}

					this.AddCodeblock(args[1], args[2], false);

					continue;
				}

				throw new InvalidOperationException(LiteralStrings.UnknownExpression + content);
			}

			return x;
		}

		private bool Codeblock(string content)
		{
			content = content.Replace(LiteralStrings.Spaces, string.Empty);

			MatchCollection matches = new Regex(HeadingPattern, RegexOptions.IgnoreCase).Matches(content);

			if (matches.Count == 0)
			{
				return false;
			}

			Match m = matches[0];

			int count = int.Parse(m.Groups[1].Value);

			string name = m.Groups[3].Value.ToLowerInvariant().Replace(LiteralStrings.Ä, LiteralStrings.Ae).Replace(LiteralStrings.Umlaut, LiteralStrings.Ae);

			string caption = m.Groups[2].Value;

			// Flushes first, so the buffered lines stay with the section before this heading.
			this.AddCodeblock();

			// Every heading becomes a direct child of CurrentSection whatever its level; the level
			// is only passed on to Section.
			this.CurrentCodeSection = new Section(name, string.Empty, caption, this.CurrentSection, count);

			return true;
		}

		/// <summary>
		/// Takes a key and an optional value, and a missing value is appended to the list as the
		/// EmptyString literal. A value of Not with an absent key gives true; otherwise
		/// IsValueSetting decides.
		/// </summary>
		private bool EvaluateCondition(IList<string> args)
		{
			if (args.Count == 1)
			{
				throw new InvalidOperationException(LiteralStrings.InsufficientIncludeArguments);
			}

			if (args.Count() == 2)
			{
				args.Add(LiteralStrings.EmptyString);
			}

			if (args[2].ToUpper() == LiteralStrings.Not)
			{
				if (!this.settings.ContainsKey(args[1]))
				{
					return true;
				}
			}

			return this.settings.IsValueSetting(args[1], args[2]);
		}

		/// <summary>
		/// Appends a newline after each buffered line, so a and b become a, newline, b, newline,
		/// and replaces the code section's Content with that text, even when the buffer is empty.
		/// </summary>
		private void AddCodeblock()
		{
			StringBuilder builder = new StringBuilder();

			foreach (string codebuffer in this.Code)
			{
				builder.Append(codebuffer + Environment.NewLine);
			}

			this.CurrentCodeSection.Content = builder.ToString();

			this.Code = new List<string>();

			if (!ReferenceEquals(this.CurrentSection, this.CurrentCodeSection))
			{
				this.CurrentSection.Subsections.Add(this.CurrentCodeSection);
			}
		}

		/// <summary>
		/// Stores a setting after substituting settings into the key and value and removing the
		/// SpecialStart literal from the key. With code true an existing key is kept, so the first
		/// definition wins.
		/// </summary>
		private void AddCodeblock(string value, string tag, bool code)
		{
			if (code)
			{
				if (this.settings.ContainsKey(this.replace.ReplaceWithContent(value, this.settings).Replace(LiteralStrings.SpecialStart, string.Empty)))
				{
					return;
				}
			}

			value = this.replace.ReplaceWithContent(value, this.settings).Replace(LiteralStrings.SpecialStart, string.Empty);

			tag = this.replace.ReplaceWithContent(tag, this.settings);

			this.settings.Add(value, tag);
		}
	}
}
