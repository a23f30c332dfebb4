/*
 * Reads tag override lines from a Tags.override file and yields one TagOverrideInfo per line. The
 * file path is resolved lazily: on Windows CE it is in the system directory, otherwise under the
 * application data folder in company and product family subfolders named by the brand service. The
 * first space-separated element of each line is the tag name, and each later element must be
 * ControllerName.Address with exactly one dot.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Utilities;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Resources.Texts;

internal class TagOverrideReader
{
	private const string DATAFILE = "Tags.override";
	/// <summary>
	/// Computed on first use and then reused, so the brand service is only queried once the path is
	/// first needed.
	/// </summary>
	private readonly LazyCF<string> m_StringControllerFilePath;
	private Core.Api.Utilities.ILazy<IBrandService> m_BrandService;

	internal TagOverrideReader()
		: this(ServiceContainerCF.GetServiceLazy<IBrandService>())
	{
	}

	internal TagOverrideReader(Core.Api.Utilities.ILazy<IBrandService> brandService)
	{
		m_BrandService = brandService;
		m_StringControllerFilePath = new LazyCF<string>(this.GetStringControllerFilePath);
	}

	private string GetStringControllerFilePath()
	{
		var dir = PeldevioApplication.IsWinCEPlatform ? Environment.SystemDirectory : this.GetControllerOverrideDirectory();
		var fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(dir, TagOverrideReader.DATAFILE));
		return fullPath;
	}

	private string GetControllerOverrideDirectory()
	{
		var dir = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), m_BrandService.Value.CompanyName),
				  m_BrandService.Value.ProductFamilyName);
		return dir;
	}

	private bool HasOverrideSettings()
	{
		return File.Exists(m_StringControllerFilePath.Value);
	}

	/// <summary>
	/// Runs as an iterator, so the file is only checked and opened when enumeration starts, and it
	/// is closed when enumeration ends or is abandoned.
	/// </summary>
	internal IEnumerable<TagOverrideInfo> ReadOverrides()
	{
		if (!HasOverrideSettings())
		{
			yield break; // Nothing to see here
		}

		using (var fileStream = System.IO.File.OpenRead(m_StringControllerFilePath.Value))
		{
			using (var streamReader = new StreamReader(fileStream))
			{
				while (!streamReader.EndOfStream)
				{
					// Splitting on single spaces means a double space yields an empty element,
					// which has no dot and is skipped with a warning.
					var elements = streamReader.ReadLine().Split(' ');
					// Not all tags are overwritten
					if (elements.Length < 2)
					{
						continue; // Line with no overridden tags or invalid line
					}

					var addresses = new List<ControllerAddress>();
					for (int i = 1; i < elements.Length; i++)
					{
						string controllerName;
						string address;
						// must be in the form ControllerName.Address
						var dotIndex = elements[i].IndexOf('.');
						if (dotIndex == -1 || elements[i].Count(o => o == '.') != 1)
						{
							// Only dotless elements are logged; one with two or more dots, such as
							// A.B.C, is skipped silently.
							if (elements[i].Count(o => o == '.') < 1)
								Profiler.Log(ProfilerLogType.Warning, 0,
								string.Format(TextsCF.INVALID_OVERRIDDEN_ITEM.GetTranslation(), elements[i]), this.GetType());
							continue; // Blank, missing a controller name or too many dots in the combined controller.address
						}

						// For PLC1.DB10 the controller name is PLC1 and the address DB10, each
						// trimmed before its empty check.
						controllerName = elements[i].Substring(0, dotIndex).Trim();
						if (string.IsNullOrEmpty(controllerName))
						{
							Profiler.Log(ProfilerLogType.Warning, 0,
								string.Format(TextsCF.INVALID_OVERRIDDEN_ITEM.GetTranslation(), elements[i]), this.GetType());
							continue; // No controller name
						}
						address = elements[i].Substring(dotIndex + 1).Trim();
						if (string.IsNullOrEmpty(address))
						{
							Profiler.Log(ProfilerLogType.Warning, 0,
								string.Format(TextsCF.INVALID_OVERRIDDEN_ITEM.GetTranslation(), elements[i]), this.GetType());
							continue; // No address
						}
						addresses.Add(new ControllerAddress(controllerName, address));
					}

					// Yields even when every address was rejected, giving the tag an empty address
					// array.
					yield return new TagOverrideInfo(elements[0].Trim(), addresses.ToArray());
				}
			}
		}
	}
}
