/*
 * Binds a URL-encoded form body onto a new instance of the destination type. Fields are looked up
 * by "paramName.Property" and converted to each public property's type.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Host;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Tools.WebServer.WebFramework.Codecs
{
    public class WwwUrlFormReader : IMediaTypeReader
    {
        public object ReadFrom(IRequest request, Type destinationType, string paramName)
        {
            // Requires a parameterless constructor; properties absent from the form keep their
            // default values.
            var binding = Activator.CreateInstance(destinationType);
            PropertyInfo[] destinationProperties =
                destinationType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty);

            var nameValues = ParseFormBodyToNameValueCollection(request.Body);

            for (int i = 0; i < destinationProperties.Length; i++)
            {
                PropertyInfo property = destinationProperties[i];

                // With paramName "user", body "user.Name=Ann%20B&user.Age=3" sets Name to "Ann B"
                // and Age to 3.
                string key = paramName + '.' + property.Name;
                string value = nameValues.Get(key);

                if (value == null)
                    continue;

                // Only values are unescaped, and UnescapeDataString leaves '+' as-is rather than
                // turning it into a space.
                value = Uri.UnescapeDataString(value);
                // Conversion uses invariant culture, so "1.5" parses the same everywhere; a value
                // that cannot be converted throws.
                property.SetValue(binding, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture), null);
            }

            return binding;
        }

        private NameValueCollection ParseFormBodyToNameValueCollection(string requestBody)
        {
            NameValueCollection vals = new NameValueCollection();
            string[] pairs = requestBody.Split('&');

            for (int i = 0; i < pairs.Length; i++)
            {
                string[] kvp = pairs[i].Split('=');
                // Pairs without exactly one '=' are skipped, e.g. "flag" or "a=b=c". Keys are not
                // unescaped, and repeated keys are joined with commas by Get.
                if (kvp.Length == 2)
                    vals.Add(kvp[0], kvp[1]);
            }

            return vals;
        }
    }
}
