/*
 * Finds serialized Object elements whose type attribute names a given namespace and type, for
 * converters that rewrite stored data. FindElements scans every descendant Object element of the
 * container and keeps those whose type attribute passes IsMatchingType.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters {
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml.Linq;

   using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;

   public abstract class ConverterBase {
      protected virtual IEnumerable<XElement> FindElements(
         XContainer container, string oldNamespaceName, string oldAssemblyName,
         string oldTypeName) {
         // Elements without a type attribute are dropped before matching, so IsMatchingType never
         // receives a null string from here.
         return
            container.Descendants("Object")
                     .Select(e => new
                                  { Element = e, TypeAttribute = e.Attribute(XmlConverterManager.TypeAttributeName) })
                     .Where(x =>
                               ( x.TypeAttribute != null ) &&
                               IsMatchingType(
                                  x.TypeAttribute.Value, oldNamespaceName, oldAssemblyName,
                                  oldTypeName)).Select(x => x.Element);
      }

      /// <summary>
      /// Splits on colons and needs at least two parts: the first, trimmed, must equal the
      /// namespace wrapped in angle brackets, and the second, trimmed, must equal the type name.
      /// Parts after the second are ignored. Example: "&lt;Ns&gt; : Item" splits into "&lt;Ns&gt; "
      /// and " Item", which matches namespace Ns and type Item.
      /// </summary>
      internal static bool IsMatchingType(string typeString, string oldNamespaceName, string oldAssemblyName,
                                  string oldTypeName) {
         string[] arrInfo = typeString.Split(':');

         if(arrInfo.Length < 2)
            return false;
         //Check if namespace exists
         string nsInfo = string.Format("<{0}>", oldNamespaceName);
         if(!arrInfo[0].Trim().Equals(nsInfo))
            return false;
         if(!arrInfo[1].Trim().Equals(oldTypeName))
            return false;
         return true;
      }
   }
}
