/*
 * A directory loader fixed to the compact framework path. It uses a compact-framework name
 * comparer and wraps the result of each name-based load in CeGacAssembly. File-path loads are
 * returned unwrapped.
 */
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
	public class WinCeGacLoader : DirectoryLoader
	{
		#region Constructors
		/// <summary>
		/// Passing the path to the base constructor sets ProbeDirectory, which queues the folder's
		/// files straight away.
		/// </summary>
		public WinCeGacLoader() : base(Core.Controls.Api.Platform.Directories.CompactFrameworkPath)
		{
		}
		#endregion

		protected override _Assembly Load(string assemblyDisplayName)
		{
			var asmInfo = base.Load(assemblyDisplayName);
			// A failed lookup stays null rather than being wrapped.
			if (asmInfo == null)
			{
				return null;
			}

			return new CeGacAssembly(asmInfo);
		}

		/// <summary>
		/// The base constructor calls this before the cache dictionary is created, so this comparer
		/// decides which names match.
		/// </summary>
		protected override void CreateAssemblyNameComparer()
		{
			AssemblyNameComparer = new AssemblyNameComparerCF();
		}	
	}
}
