/*
 * Translates a text key through the TextsIde resource table, and falls back to the key itself when
 * the lookup fails or finds nothing; the type argument is not used.
 */
using log4net;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    public static class OptimizedResourceLocator
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(OptimizedResourceLocator));
        /// <summary>
        /// Gets the lookup translation.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static string LookupTranslation(Type type, string text)
        {
            string result = null;
            try
            {
                result = TextsIde.ResourceManager.GetString(text);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Failed to lookup text \"{0}\"", text), ex);
                // A failed lookup is logged and the key is returned, so lookup errors are not
                // passed on to the caller.
                return text;
            }

            // An empty string counts as missing, so the key is returned instead.
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            return text;
        }
    }
}
