/*
 * Copies the help's support files and referenced images, found through FilePathCache, into the
 * folder named by the ImageTarget setting. The constructor deletes and recreates that folder.
 * CopyDefaultfiles places the fixed stylesheets and scripts under one subfolder. TrackImages
 * rewrites src attributes in HTML text and copies each referenced file under another subfolder.
 */
namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common
{
	using System.Collections.Generic;
	using System.IO;
	using System.Text.RegularExpressions;

	internal sealed class FileHandler
	{
		public FileHandler(SettingsDictionary settings, FilePathCache cache)
		{
			this.settings = settings;
			this.cache = cache;

			// Without ImageTarget no folder is deleted or created.
			if (!this.settings.ContainsKey(LiteralStrings.ImageTarget))
			{
				return;
			}

			if (Directory.Exists(settings[LiteralStrings.ImageTarget]))
			{
				FileHandler.Delete(settings[LiteralStrings.ImageTarget]);
			}

			_ = Directory.CreateDirectory(settings[LiteralStrings.ImageTarget]);
		}

		public void CopyDefaultfiles()
		{
			foreach (string name in this.files)
			{
				this.CopyFile(name, LiteralStrings.HelpSlash, string.Empty);
			}
		}

		/// <summary>
		/// For src="pic.png" the matched attribute text is replaced everywhere by SrcStart, pic.png
		/// and SrcEnd. Each distinct name is rewritten and copied only once.
		/// </summary>
		public string TrackImages(string file)
		{
			List<string> _ = new List<string>();

			foreach (Match m in FileHandler.sourceFinder.Matches(file))
			{
				string name = m.Groups[2].Value;

				if (!_.Contains(name))
				{
					_.Add(name);

					file = file.Replace(m.Groups[1].Value, LiteralStrings.SrcStart + name + LiteralStrings.SrcEnd);
				}
			}

			foreach (string name in _)
			{
				this.CopyFile(name, LiteralStrings.ImgSlash, string.Empty);
			}

			return file;
		}

		/// <summary>
		/// Attributes are reset so that read-only files can be deleted. Subfolders are emptied
		/// recursively before the now-empty folder is removed.
		/// </summary>
		public static void Delete(string path)
		{
			string[] files = Directory.GetFiles(path);

			string[] directories = Directory.GetDirectories(path);

			foreach (string file in files)
			{
				File.SetAttributes(file, FileAttributes.Normal);

				File.Delete(file);
			}

			foreach (string directory in directories)
			{
				FileHandler.Delete(directory);
			}

			Directory.Delete(path, false);
		}

		private const string SourcePattern = "(src\\s*=\\s*\"(\\S+)\")";

		private static readonly Regex sourceFinder = new Regex(SourcePattern, RegexOptions.IgnoreCase);

		private readonly SettingsDictionary settings;

		private readonly FilePathCache cache;

		private readonly List<string> files = new List<string>() { LiteralStrings.Css1, "style_ie_low.css", "style_ie9.css", "style_ie10.css", "swiper.min.css", "swiper.min.js", "materialize.min.css", "materialize.min.js" };

		/// <summary>
		/// Files the cache cannot resolve are skipped, and an empty copyName keeps the source file
		/// name.
		/// </summary>
		private void CopyFile(string fileName, string path, string copyName)
		{
			if (!this.cache.ContainsFile(fileName, this.settings, false))
			{
				return;
			}

			string source = this.cache.GetPath(fileName, this.settings, false);

			if (copyName == string.Empty)
			{
				copyName = fileName;
			}

			string targetFolder = Path.Combine(this.settings[LiteralStrings.ImageTarget], path);
			if (!Directory.Exists(targetFolder))
			{
				_ = Directory.CreateDirectory(targetFolder);
			}

			// A name already copied into this folder is kept as it is.
			string targetPath = Path.Combine(targetFolder, copyName);
			if (!File.Exists(targetPath))
			{
				File.Copy(source, targetPath);
			}
		}
	}
}
