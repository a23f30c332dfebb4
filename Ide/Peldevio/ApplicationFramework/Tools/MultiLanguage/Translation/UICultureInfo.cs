/*
 * A CultureInfo whose Name returns the English name instead of the culture code. For example,
 * "en-US" gives "English (United States)". The constructors only pass their arguments through.
 */
using System.Globalization;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    public class UICultureInfo : CultureInfo
    {
        public UICultureInfo(string name) : base(name)
        {
        }

        public UICultureInfo(string name, bool useUserOverride) : base(name, useUserOverride)
        {
        }

        public UICultureInfo(int culture) : base(culture)
        {
        }

        public UICultureInfo(int culture, bool useUserOverride) : base(culture, useUserOverride)
        {
        }

        override public string Name
        {
            get
            {
                // Code that compares Name with culture codes will not match these instances.
                return EnglishName;
            }
        }
    }
}
