/*
 * Builds markup-extension text for a text ID. The doubled braces are literal, so with prefix p and
 * ID 42 the result is "{p:TextIDMarkupExtension 42}", naming TextIDMarkupExtension.
 */
using System;
using Peldevio.ApplicationFramework.Common.Serialization;

namespace Peldevio.ApplicationFramework.Common.Xaml.Serializer
{
    /// <summary>
    /// Helper class to deal with serializable textIDs
    /// </summary>
    public class TextIdSerializationHelper : TextIdSerializationHelperCF
    {
        public static string GetTextIdFormattedString(uint textId)
        {
            var textIdMarkupExtension = typeof(TextIDMarkupExtension);

            return String.Format("{{{0}:{1} {2}}}", TextIDManager.XamlPrefix, textIdMarkupExtension.Name, textId);
        }
    }
}
