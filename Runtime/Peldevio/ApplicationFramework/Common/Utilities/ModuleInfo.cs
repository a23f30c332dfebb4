using System;
using System.Net.Sockets;
using System.Text;
using System.Runtime.InteropServices;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
	/// <summary>
	/// Information about a process module
	/// </summary>
	public class ModuleInfo
	{
		private readonly Toolhelp32.ModuleEntry32 _moduleEntry;

		/// <summary>
		/// Creates a new ModuleInfo type from a ModuleEntry32 structure
		/// </summary>
		public ModuleInfo(Toolhelp32.ModuleEntry32 entry)
		{
			_moduleEntry = entry;
		}

		/// <summary>
		/// This module's ID
		/// </summary>
		public int ModuleID
		{
			get { return _moduleEntry.th32ModuleID; }
		}

		/// <summary>
		/// The parent process's ID
		/// </summary>
		public int ProcessID
		{
			get { return _moduleEntry.th32ProcessID; }
		}

		public int GlobalUsageCount
		{
			get { return _moduleEntry.GlblcntUsage; }
		}

		/// <summary>
		/// The number of processes that have loaded this resource
		/// </summary>
		public int ModuleUsageCount
		{
			get { return _moduleEntry.ProccntUsage; }
		}

		/// <summary>
		/// Base address of this module (not the same as ModuleHandle)
		/// </summary>
		public IntPtr BaseAddress
		{
			get { return _moduleEntry.modBaseAddr; }
		}

		/// <summary>
		/// Memory size in bytes for the module
		/// </summary>
		public int ModuleSize
		{
			get { return _moduleEntry.modBaseSize; }
		}

		/// <summary>
		/// This module's handle
		/// </summary>
		public IntPtr ModuleHandle
		{
			get { return _moduleEntry.hModule; }
		}

		/// <summary>
		/// The module's name
		/// </summary>
		public string ModuleName
		{
			get { return _moduleEntry.szModule; }
		}

		/// <summary>
		/// The path to the module on disk
		/// </summary>
		public string ExePath
		{
			get { return _moduleEntry.szExePath; }
		}

		/// <summary>
		/// Outputs a string of the entire ModuleInfo instance
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.r.a.R.e.g", 49, 0xd10) + ModuleID.ToString());
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.r.~.W.b", 60, 0xc61) + ProcessID.ToString());
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.q.P.W._.g.z", 52, 0xcea) + GlobalUsageCount.ToString());
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.r.P.d.k.Q.z", 54, 0xc0e) + ModuleUsageCount.ToString());
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.v.t.H.c.H.h.`.i", 55, 0xd2f) + BaseAddress.ToString());
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.s.@.R.c.c.l.i.~", 55, 0xc52) + FormatMemory(ModuleSize));
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.w.p.R.~", 42, 0xc18) + ModuleHandle.ToString());
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.s.R.g.g.j.s.z.i", 50, 0xdfc) + ModuleName);
			sb.AppendLine(OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.s.T.h.e.m.P.r", 48, 0xc28) + ExePath);

			return sb.ToString();
		}

		/// <summary>
		/// Format the bytes as KB
		/// </summary>
		private string FormatMemory(int memory)
		{
			string Multiplyer = OpenNETCF.Globalization.StringTable.GetString("h.[.{.^._.a.X.", 17, 0xe5f);
			if (memory >= 1024)
			{
				memory = memory >> 10;  //divide by 1024
				Multiplyer = OpenNETCF.Globalization.StringTable.GetString("h.[.{.a.T.e.P.r.e.k", 20, 0xc1a);
			}
			return string.Format(OpenNETCF.Globalization.StringTable.GetString("{.[.{.a.^._.", 8, 0xedf), memory, Multiplyer);
		}
	}
}
