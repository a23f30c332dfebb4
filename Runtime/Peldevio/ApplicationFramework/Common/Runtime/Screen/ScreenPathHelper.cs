/*
 * Builds and parses dot-separated screen paths of the form "Screens.<screen>.<instance>", with
 * "Default" as the instance when none is given.
 */
using System;
using System.Linq;
using Core.Utilities.Assertion;


namespace Peldevio.ApplicationFramework.Common.Runtime.Screen
{
    public sealed class ScreenPathHelper
    {
        public const string RootName = "Screens";

        private const char DotChar = '.';

        public static string GetPath(Type type, string instanceName = "Default")
        {
            Assert.IsNotNull(type);
            return GetPath(type.Name, instanceName);
        }

        public static string GetPath(string screenName, string instanceName = "Default")
        {
            Assert.IsNotNullOrEmpty(screenName);
            return $"{RootName}{DotChar}{screenName}{DotChar}{instanceName}";
        }

        public static string AddDefaultInstanceToPathIfMissing(string path)
        {
            Assert.IsNotNullOrEmpty(path);
            var splitStringParts = path.Split(DotChar);

            // A path with exactly two parts whose first part is "Screens", such as "Screens.Main",
            // gets ".Default" appended; any other path is returned unchanged.
            if (splitStringParts.Length is 2 &&
                splitStringParts[0].Equals("Screens"))
            {
                return string.Concat(path, DotChar, "Default");
            }

            return path;
        }

        /// <summary>
        /// Extracts the screen name from screen path
        /// </summary> 
        public static string GetScreenName(string path)
        {
            // Takes the second dot-separated part, so "Screens.Main.Default" yields "Main"; a path
            // without a dot throws IndexOutOfRangeException.
            return path.Split(DotChar)[1];
        }

        /// <summary>
        /// Extracts the instance name from given screen path.
        /// </summary>
        public static string GetInstanceName(string path)
        {
            // Takes the last part, so a two-part path such as "Screens.Main" yields the screen
            // name.
            return path.Split(DotChar).Last();
        }
    }
}
