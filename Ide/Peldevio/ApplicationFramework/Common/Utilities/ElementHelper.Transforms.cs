using System.Collections.Generic;
using System.Windows.Media;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
   public static partial class ElementHelper
   {
      /// <summary>
      /// The transforms of type T that make up the given transform: the transform itself, or the
      /// members of a transform group (and of the groups within it), in their order.
      /// </summary>
      public static ICollection<T> FindTransforms<T>(Transform transform) where T : Transform
      {
         List<T> transforms = new List<T>();
         AddTransforms(transform, transforms);
         return transforms;
      }

      private static void AddTransforms<T>(Transform transform, List<T> transforms) where T : Transform
      {
         T found = transform as T;
         if (found != null)
         {
            transforms.Add(found);
            return;
         }

         TransformGroup group = transform as TransformGroup;
         if (group == null)
         {
            return;
         }

         foreach (Transform child in group.Children)
         {
            AddTransforms(child, transforms);
         }
      }
   }
}
