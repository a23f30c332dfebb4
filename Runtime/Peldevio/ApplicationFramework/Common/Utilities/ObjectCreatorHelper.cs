/*
 * Creates objects from a type name through reflection and chooses between two names by platform.
 * The CF name is used on Windows CE or when useCFType is set; otherwise the FF name is used. An
 * unresolved type name yields null, and the generic overloads also yield null when the instance is
 * not a T.
 */
using System;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
  public class ObjectCreatorHelper
  {
    private static object CreateForPlatform(string fullyQualifiedTypeNameFF, string fullyQualifiedTypeNameCF, bool useCFType)
    {
      return ObjectCreatorHelper.Create(useCFType ? fullyQualifiedTypeNameCF : fullyQualifiedTypeNameFF);
    }

    public static object Create(string fullyQualifiedTypeNameFF, string fullyQualifiedTypeNameCF)
    {
      return ObjectCreatorHelper.CreateForPlatform(fullyQualifiedTypeNameFF, fullyQualifiedTypeNameCF, Environment.OSVersion.Platform == PlatformID.WinCE);
    }

    public static object Create(string fullyQualifiedTypeName)
    {
      // Type.GetType returns null for a name it can't resolve. Activator.CreateInstance needs a
      // public parameterless constructor.
      Type type = Type.GetType(fullyQualifiedTypeName);
      if (type != (Type) null)
        return Activator.CreateInstance(type);
      return (object) null;
    }

    public static T Create<T>(string fullyQualifiedTypeNameFF, string fullyQualifiedTypeNameCF) where T : class
    {
      return ObjectCreatorHelper.Create(fullyQualifiedTypeNameFF, fullyQualifiedTypeNameCF) as T;
    }

    public static T Create<T>(string fullyQualifiedTypeNameFF, string fullyQualifiedTypeNameCF, bool useCFType) where T : class
    {
      return ObjectCreatorHelper.CreateForPlatform(fullyQualifiedTypeNameFF, fullyQualifiedTypeNameCF, useCFType) as T;
    }
  }
}
