/*
 * Loads assemblies into the reflection-only context and looks up their types, properties,
 * constructors and custom attribute data. Assemblies are cached by file path and by requested
 * name, types per assembly, and properties per type. Each public lookup adds
 * OnReflectionOnlyAssemblyResolve to the current AppDomain for the duration of its work and
 * removes it in a finally block, so dependencies the runtime must find are resolved back through
 * this class. The handler tries, in turn, a compact framework file, a load by display name, and a
 * DLL beside the requesting assembly. The first two steps reuse the cached loaders, so resolved
 * dependencies land in the same caches. The caught load and type exceptions are logged and come
 * back to callers as null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Core.Controls.Api.Platform;
using log4net;

namespace Peldevio.ApplicationFramework.Common.Ide;

public static class ReflectionOnlyHelper
{
	private static readonly ILog Log = LogManager.GetLogger(typeof(ReflectionOnlyHelper));

	/// <summary>
	/// Keyed by the path string exactly as passed, using the default case-sensitive comparer; only
	/// successful loads are stored.
	/// </summary>
	private static readonly Dictionary<string, ReflectionAssemblyInfo> assembliesByPath;

	/// <summary>
	/// Keyed by the display name as the caller passed it, not by its normalized form, so two
	/// spellings of one identity get separate entries.
	/// </summary>
	private static readonly Dictionary<string, ReflectionAssemblyInfo> assembliesByName;

	static ReflectionOnlyHelper()
	{
		assembliesByPath = new Dictionary<string, ReflectionAssemblyInfo>();
		assembliesByName = new Dictionary<string, ReflectionAssemblyInfo>();
	}

	private static ReflectionAssemblyInfo GetAssemblyInfo(string assemblyFilePath)
	{
		// A miss falls through to a load; a failed load is not stored, so the next call with the
		// same path tries again.
		if (!assembliesByPath.TryGetValue(assemblyFilePath, out var value))
		{
			// Subscribed before the load so references the runtime must resolve while loading are
			// answered here; calls made from inside the handler add and remove their own
			// subscription in matching pairs.
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
			ReflectionAssemblyInfo reflectionAssemblyInfo = null;
			try
			{
				reflectionAssemblyInfo = new ReflectionAssemblyInfo(Assembly.ReflectionOnlyLoadFrom(assemblyFilePath));
				assembliesByPath[assemblyFilePath] = reflectionAssemblyInfo;
			}
			catch (FileLoadException ex)
			{
				Log.Error(string.Format(Locale.CommonIdeResourcesIde.String000220, ex.Message), ex);
			}
			catch (BadImageFormatException ex)
			{
				Log.Error(string.Format(Locale.CommonIdeResourcesIde.String000221, ex.Message), ex);
			}
			finally
			{
				AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
			}
			// Null here means one of the two caught exceptions occurred; any other exception
			// propagates after the handler is removed.
			return reflectionAssemblyInfo;
		}
		return value;
	}

	public static Assembly GetAssemblyFromFile(string assemblyFilePath)
	{
		return GetAssemblyInfo(assemblyFilePath)?.FieldAssembly;
	}

	public static Assembly GetAssemblyFromQualifiedName(string fullyQualifiedAssemblyName)
	{
		if (!assembliesByName.TryGetValue(fullyQualifiedAssemblyName, out var value))
		{
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
			Assembly result = null;
			try
			{
				// Parsing through AssemblyName normalizes the string before it is handed to
				// ReflectionOnlyLoad.
				AssemblyName assemblyName = new AssemblyName(fullyQualifiedAssemblyName);
				result = Assembly.ReflectionOnlyLoad(assemblyName.FullName);
				assembliesByName[fullyQualifiedAssemblyName] = new ReflectionAssemblyInfo(result);
			}
			catch (FileLoadException ex)
			{
				Log.Error(Locale.CommonIdeResourcesIde.String000222, ex);
			}
			catch (BadImageFormatException ex)
			{
				Log.Error(Locale.CommonIdeResourcesIde.String000223, ex);
			}
			catch (FileNotFoundException ex)
			{
				Log.Error(Locale.CommonIdeResourcesIde.String000224, ex);
			}
			finally
			{
				AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
			}
			// On a caught failure nothing is cached and null is returned, so the same name is
			// attempted again on the next request.
			return result;
		}
		return value.FieldAssembly;
	}

	private static ReflectionTypeInfo GetTypeInfo(string fullTypeName, string assemblyLocation)
	{
		ReflectionAssemblyInfo reflectionAssemblyInfo = GetAssemblyInfo(assemblyLocation);
		if (reflectionAssemblyInfo == null)
		{
			return null;
		}
		// Each assembly entry carries its own type cache, so the same type name in two assemblies
		// is cached separately.
		if (reflectionAssemblyInfo.TypeCache.TryGetValue(fullTypeName, out var value))
		{
			return value;
		}
		AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
		try
		{
			// With throwOnError set, a missing type raises TypeLoadException instead of returning
			// null, so failures go through the logging branches below; value is still null there
			// because TryGetValue left it at its default.
			value = new ReflectionTypeInfo(reflectionAssemblyInfo.FieldAssembly.GetType(fullTypeName, throwOnError: true, ignoreCase: false));
			reflectionAssemblyInfo.TypeCache[fullTypeName] = value;
		}
		catch (FileNotFoundException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000225, assemblyLocation);
			Log.Error(message, ex);
		}
		catch (TypeLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000226, fullTypeName);
			Log.Error(message, ex);
		}
		catch (FileLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000226, fullTypeName);
			Log.Error(message, ex);
		}
		catch (MissingMethodException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000226, fullTypeName);
			Log.Error(message, ex);
		}
		finally
		{
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
		}
		// Only a successfully built entry is cached; failures return null and are retried on the
		// next call.
		return value;
	}

	public static Type GetType(string fullTypeName, string assemblyFilePath)
	{
		return GetTypeInfo(fullTypeName, assemblyFilePath)?.FieldType;
	}

	public static Type[] GetExportedTypes(Assembly reflectionOnlyAssembly)
	{
		AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
		Type[] exportedTypes = null;
		try
		{
			// On one of the caught failures the result is null rather than an empty array, so
			// callers must check for null.
			exportedTypes = reflectionOnlyAssembly.GetExportedTypes();
		}
		catch (FileLoadException ex)
		{
			Log.Error(Locale.CommonIdeResourcesIde.String000227, ex);
		}
		catch (FileNotFoundException ex)
		{
			Log.Error(Locale.CommonIdeResourcesIde.String000227, ex);
		}
		catch (TypeLoadException ex)
		{
			Log.Error(Locale.CommonIdeResourcesIde.String000227, ex);
		}
		finally
		{
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
		}
		return exportedTypes;
	}

	public static PropertyInfo GetProperty(string typeFullName, string assemblyLocation, string propertyName)
	{
		ReflectionTypeInfo reflectionTypeInfo = GetTypeInfo(typeFullName, assemblyLocation);
		if (reflectionTypeInfo == null)
		{
			return null;
		}
		// The property cache also holds misses, so a name that was not found earlier returns null
		// here without searching again.
		if (reflectionTypeInfo.PropertyCache.TryGetValue(propertyName, out var value))
		{
			return value;
		}
		AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
		try
		{
			// The name-only lookup can throw AmbiguousMatchException, which GetPublicProperty
			// turns into null; the public static search then gives a narrower second try.
			value = GetPublicProperty(reflectionTypeInfo.FieldType, propertyName);
			if (value == null)
			{
				value = GetStaticProperty(reflectionTypeInfo.FieldType, propertyName);
			}
			if (value != null)
			{
				return value;
			}
		}
		catch (FileLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000228);
			Log.Error(message, ex);
		}
		finally
		{
			// Runs on every path, including the early return above, so found and not-found results
			// alike are recorded for this type.
			reflectionTypeInfo.PropertyCache[propertyName] = value;
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
		}
		return null;
	}

	public static ConstructorInfo GetConstructor(Type reflectionOnlyType, Type[] types)
	{
		AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
		try
		{
			// The final catch of Exception means every failure of this lookup ends in a log entry
			// and a null result.
			return reflectionOnlyType.GetConstructor(types);
		}
		catch (FileLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000229, reflectionOnlyType.FullName);
			Log.Error(message, ex);
		}
		catch (TypeLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000229, reflectionOnlyType.FullName);
			Log.Error(message, ex);
		}
		catch (InvalidOperationException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000229, reflectionOnlyType.FullName);
			Log.Error(message, ex);
		}
		catch (Exception ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000229, reflectionOnlyType.FullName);
			Log.Error(message, ex);
		}
		finally
		{
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
		}
		return null;
	}

	public static IList<CustomAttributeData> GetCustomAttributes(Type reflectionOnlyType)
	{
		AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
		try
		{
			// The handler stays subscribed while the attribute data is read, so attribute types
			// from other assemblies can be resolved through it.
			return CustomAttributeData.GetCustomAttributes(reflectionOnlyType);
		}
		catch (FileLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000230);
			Log.Error(message, ex);
		}
		finally
		{
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
		}
		return null;
	}

	public static IList<CustomAttributeTypedArgument> GetConstructorArguments(CustomAttributeData customAttributeData)
	{
		AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += OnReflectionOnlyAssemblyResolve;
		try
		{
			// Reading the arguments can require their types to be resolved, which is why the
			// handler stays subscribed around this property access.
			return customAttributeData.ConstructorArguments;
		}
		catch (FileLoadException ex)
		{
			string message = string.Format(Locale.CommonIdeResourcesIde.String000231);
			Log.Error(message, ex);
		}
		finally
		{
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= OnReflectionOnlyAssemblyResolve;
		}
		return null;
	}

	private static PropertyInfo GetPublicProperty(Type type, string propertyName)
	{
		try
		{
			return type.GetProperty(propertyName);
		}
		catch (AmbiguousMatchException)
		{
			return null;
		}
	}

	private static PropertyInfo GetStaticProperty(Type type, string propertyName)
	{
		return type.GetProperty(propertyName, BindingFlags.Public | BindingFlags.Static);
	}

	public static Assembly OnReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
	{
		// Order matters: a compatible compact framework copy wins over whatever the name load or
		// the requesting assembly's folder would find, and null leaves the runtime to report its
		// own failure.
		Assembly assembly = ResolveFromCompactFramework(args.Name);
		if (assembly == null)
		{
			assembly = GetAssemblyFromQualifiedName(args.Name);
			if (assembly == null)
			{
				assembly = ResolveFromRequestingAssemblyDirectory(args.RequestingAssembly, args.Name);
			}
		}
		return assembly;
	}

	private static Assembly ResolveFromRequestingAssemblyDirectory(Assembly requestingAssembly, string assemblyDisplayName)
	{
		if (requestingAssembly == null)
		{
			return null;
		}
		string requestingAssemblyLocation = requestingAssembly.Location;
		if (string.IsNullOrEmpty(requestingAssemblyLocation))
		{
			return null;
		}
		string simpleAssemblyName = assemblyDisplayName.Substring(0, assemblyDisplayName.IndexOf(','));
		Assembly assembly = LoadFromDirectory(Path.GetDirectoryName(requestingAssemblyLocation), simpleAssemblyName);
		if (assembly != null)
		{
			return assembly;
		}
		return null;
	}

	private static Assembly LoadFromDirectory(string directory, string assemblyName)
	{
		// Goes through GetAssemblyFromFile, so a file found here is cached by its path like any
		// other.
		string assemblyFilePath = Path.Combine(directory, assemblyName + ".dll");
		if (File.Exists(assemblyFilePath))
		{
			return GetAssemblyFromFile(assemblyFilePath);
		}
		return null;
	}

	private static Assembly ResolveFromCompactFramework(string assemblyDisplayName)
	{
		// Only the simple name picks the file; version, flags, culture and public key token are
		// checked afterwards by IsCompatible.
		string assemblyFilePath = Path.Combine(Directories.CompactFrameworkPath, new AssemblyName(assemblyDisplayName).Name + ".dll");
		Assembly assemblyFromFile;
		if (File.Exists(assemblyFilePath))
		{
			assemblyFromFile = GetAssemblyFromFile(assemblyFilePath);
			// A file that exists but fails the check is still loaded and cached by path; the
			// request then falls through to the other resolution steps.
			if (IsCompatible(assemblyFromFile, assemblyDisplayName))
			{
				return assemblyFromFile;
			}
		}
		return null;
	}

	private static bool IsCompatible(Assembly assembly, string assemblyDisplayName)
	{
		if (assembly == null || string.IsNullOrEmpty(assembly.FullName) || string.IsNullOrEmpty(assemblyDisplayName))
		{
			return false;
		}
		AssemblyName candidateAssemblyName;
		AssemblyName requestedAssemblyName;
		try
		{
			candidateAssemblyName = new AssemblyName(assembly.FullName);
			requestedAssemblyName = new AssemblyName(assemblyDisplayName);
		}
		catch (ArgumentException ex)
		{
			Log.Error(ex);
			return false;
		}
		if (candidateAssemblyName.Name == requestedAssemblyName.Name && candidateAssemblyName.Version >= requestedAssemblyName.Version && candidateAssemblyName.Flags == requestedAssemblyName.Flags && candidateAssemblyName.CultureInfo.LCID == requestedAssemblyName.CultureInfo.LCID)
		{
			return PublicKeyTokensEqual(candidateAssemblyName, requestedAssemblyName);
		}
		return false;
	}

	private static bool PublicKeyTokensEqual(AssemblyName first, AssemblyName second)
	{
		byte[] firstPublicKeyToken = first.GetPublicKeyToken();
		byte[] secondPublicKeyToken = second.GetPublicKeyToken();
		// A missing token on either side counts as a mismatch, so a request that carries no token
		// never matches here.
		if (firstPublicKeyToken == null || secondPublicKeyToken == null)
		{
			return false;
		}
		if (firstPublicKeyToken.Length != secondPublicKeyToken.Length)
		{
			return false;
		}
		// After the length check, each byte must agree; tokens of eight bytes must match at all
		// eight positions.
		for (int i = 0; i < firstPublicKeyToken.Length; i++)
		{
			if (firstPublicKeyToken[i] != secondPublicKeyToken[i])
			{
				return false;
			}
		}
		return true;
	}
}
