/*
 * The base assembly loader. Its explicit IAssemblyReferenceLoader methods forward to protected
 * virtual methods, so a subclass override also serves callers that go through the interface. By
 * default, loads by name and by file go to ReflectionOnlyHelper, and reading a file's identity
 * goes to AssemblyName.GetAssemblyName.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.Ide.AssemblyReference
{
	public class ReflectionOnlyLoader : IAssemblyReferenceLoader
	{
		#region IAssemblyReferenceLoader Members
		protected virtual _Assembly Load(string assemblyDisplayName)
		{
			return ReflectionOnlyHelper.GetAssemblyFromQualifiedName(assemblyDisplayName);
		}
		protected virtual _Assembly LoadFrom(string assemblyFilePath)
		{
			return ReflectionOnlyHelper.GetAssemblyFromFile(assemblyFilePath);
		}
		protected virtual AssemblyName GetAssemblyName(string filePath)
		{
			// This reads the identity from the file's metadata without loading the assembly. It
			// throws if the file is missing or is not a valid assembly.
			return AssemblyName.GetAssemblyName(filePath);
		}
		#endregion
		
		#region Explicit IAssemblyReferenceLoader Members
		_Assembly IAssemblyReferenceLoader.Load(string assemblyDisplayName)
		{
			return Load(assemblyDisplayName);
		}
		_Assembly IAssemblyReferenceLoader.LoadFrom(string assemblyFilePath)
		{
			return LoadFrom(assemblyFilePath);
		}
		AssemblyName IAssemblyReferenceLoader.GetAssemblyName(string filePath)
		{
			return GetAssemblyName(filePath);
		}
		#endregion
	}
}
