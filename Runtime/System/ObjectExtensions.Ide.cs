// The members of the IDE sources' repeat of System.ObjectExtensions (left out of Ide) that ObjectExtensions.cs here does not hold, as that repeat writes them.
using System.ComponentModel;

namespace System
{
  public static partial class ObjectExtensions
  {
    public static string GetDefaultProperty(this object extendedObject)
    {
      // Throws NullReferenceException on a null object; only HasDefaultProperty checks for null.
      var defaultProperty = extendedObject.GetDefaultPropertyDescriptor();
      // No default property gives an empty string rather than null, which HasDefaultProperty
      // relies on.
      return defaultProperty != null ? defaultProperty.Name : String.Empty;
    }

    private static PropertyDescriptor GetDefaultPropertyDescriptor(this object supportDefaultPropertyObject)
    {
      return Core.Api.ComponentModel.TypeDescriptorCache.GetDefaultProperty(supportDefaultPropertyObject.GetType());
    }

    public static bool HasDefaultProperty(this object extendedObject)
    {
      string prop = string.Empty;
      // Null object counts as having no default property.
      prop = extendedObject==null?prop:extendedObject.GetDefaultProperty();
      return !String.IsNullOrEmpty(prop);
    }

    public static void CopyPropertiesFrom(this object self, object parent)
    {
      // Matches public properties by exact name and exact type only; a derived or nullable type
      // does not match.
      var parentProperties = parent.GetType().GetProperties();
      var childProperties = self.GetType().GetProperties();

      foreach (var parentProperty in parentProperties)
      {
        foreach (var childProperty in childProperties)
          if (childProperty.Name == parentProperty.Name && childProperty.PropertyType == parentProperty.PropertyType
              && childProperty.CanWrite && parentProperty.CanRead)
          {
            // Properties where the child has no setter or the parent no getter are skipped.
            childProperty.SetValue(self, parentProperty.GetValue(parent)); 
            break;
          }
      }
    }
  }
}
