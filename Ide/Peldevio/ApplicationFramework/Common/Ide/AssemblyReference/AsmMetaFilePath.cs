using System.IO;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
	/// <summary>
	/// Finds the metadata counterpart ("&lt;name&gt;.asmmeta.dll") of a library.
	/// </summary>
	public static class AsmMetaFilePath
	{
		private const string AsmMetaExtension = ".asmmeta.dll";

		/// <summary>
		/// Returns the path of the metadata counterpart beside the assembly, or null when there is none.
		/// </summary>
		public static string FromAssembly(string assemblyPath)
		{
			if (string.IsNullOrEmpty(assemblyPath))
			{
				return null;
			}

			string asmMetaPath = Path.Combine(Path.GetDirectoryName(assemblyPath) ?? string.Empty,
				Path.GetFileNameWithoutExtension(assemblyPath) + AsmMetaExtension);

			return File.Exists(asmMetaPath) ? asmMetaPath : null;
		}
	}
}
