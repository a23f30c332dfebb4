/*
 * Makes a name that is not in a given list by adding a space and a counter to the original name.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class NameCreator
    {
        public static string CreateUniqueName(string name, IList<string> comparerList)
        {
            if (name == null)
                return string.Empty;

            var uniqueName = name;
            var i = 1;

            while (true)
            {
                // A name that ends in a numeric char gets no suffix. "Recipe 5" is returned
                // unchanged unless it is listed, and then it becomes "Recipe 5 2". For "Recipe"
                // with "Recipe 1" listed, the result is "Recipe 2".
                if (uniqueName.Length == 0 || !char.IsNumber(uniqueName, uniqueName.Length - 1))
                {
                    uniqueName = $"{uniqueName} {i}";
                }

                if (comparerList == null || !comparerList.Contains(uniqueName))
                {
                    return uniqueName;
                }

                i = i + 1;
                uniqueName = $"{name} {i}";
            }
        }
    }
}
