/*
 * Rewrites event names on action elements in a XAML document, using a translation table supplied
 * by a derived class. The constructor stores the table and the host element names, and ConvertXaml
 * walks three fixed element chains below every descendant carrying one of those names. Where an
 * element's XAttributes.abqo value is a key in the table, the value is replaced. The method
 * reports whether at least one replacement happened.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Linq;
    using System.Xml.Linq;

    using Peldevio.ApplicationFramework.Interfaces;
    using System.Collections.Generic;

    /// <summary>
    /// Base class of converters replacing event names in actions.
    /// </summary>
    public abstract class XamlReplaceActionSourceEventsConverter : XamlConverter
    {
        /// <summary>
        /// Maps a current event name to its replacement, with keys matched by the dictionary's own
        /// comparer.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> eventTranslations;
        /// <summary>
        /// Each name is searched anywhere in the document through Descendants, so a host nested
        /// inside another host is also a starting point.
        /// </summary>
        private readonly IReadOnlyCollection<XName> targetControlHostElementNames;

        /// <summary>
        /// Initializes a new instance of the <see cref="XamlReplaceActionSourceEventsConverter"/> class.
        /// </summary>
        /// <param name="eventTranslations">The event translations dictionary.</param>
        /// <param name="targetControlHostElementNames">The target control host element names.</param>
        protected XamlReplaceActionSourceEventsConverter(
            IReadOnlyDictionary<string, string> eventTranslations,
            IReadOnlyCollection<XName> targetControlHostElementNames)
            {
            // Both references are stored without a null check, so a null argument only fails once
            // ConvertXaml enumerates it.
            this.eventTranslations = eventTranslations;
            this.targetControlHostElementNames = targetControlHostElementNames;
            }

        /// <summary>
        /// Performs the translations.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <returns>
        /// True if any conversions done.
        /// </returns>
        protected override bool ConvertXaml(XDocument document)
            {
            var result = false;
            // The chains share the abwv/abww start and differ below it: abwx, abxb, abxc; or abwy,
            // abwz, abww, abwx, abxb, abxc; or abwy, abxa, abxc. A host name listed twice yields
            // its elements twice, so a table mapping A to B and B to C would turn A into C.
            foreach (var element in this.targetControlHostElementNames.SelectMany(document.Descendants)
                .SelectMany(h => h.Elements(XamlActionHelper.abwv))
                .SelectMany(h => h.Elements(XamlActionHelper.abww))
                .SelectMany(h => h.Elements(XamlActionHelper.abwx))
                .SelectMany(h => h.Elements(XamlActionHelper.abxb))
                .SelectMany(h => h.Elements(XamlActionHelper.abxc))
                .Concat(this.targetControlHostElementNames.SelectMany(document.Descendants)
                    .SelectMany(h => h.Elements(XamlActionHelper.abwv))
                    .SelectMany(h => h.Elements(XamlActionHelper.abww))
                    .SelectMany(h => h.Elements(XamlActionHelper.abwy))
                    .SelectMany(h => h.Elements(XamlActionHelper.abwz))
                    .SelectMany(h => h.Elements(XamlActionHelper.abww))
                    .SelectMany(h => h.Elements(XamlActionHelper.abwx))
                    .SelectMany(h => h.Elements(XamlActionHelper.abxb))
                    .SelectMany(h => h.Elements(XamlActionHelper.abxc)))
                .Concat(this.targetControlHostElementNames.SelectMany(document.Descendants)
                    .SelectMany(h => h.Elements(XamlActionHelper.abwv))
                    .SelectMany(h => h.Elements(XamlActionHelper.abww))
                    .SelectMany(h => h.Elements(XamlActionHelper.abwy))
                    .SelectMany(h => h.Elements(XamlActionHelper.abxa))
                    .SelectMany(h => h.Elements(XamlActionHelper.abxc))))
                {
                var eventAttribute = element.Attribute(XAttributes.abqo);
                if (eventAttribute == null)
                    {
                    continue;
                    }

                // A value with no table entry, for example C when only A is a key, stays as it is
                // and does not set result.
                if (!this.eventTranslations.ContainsKey(eventAttribute.Value))
                    {
                    continue;
                }

                eventAttribute.Value = this.eventTranslations[eventAttribute.Value];
                // Set even when the replacement equals the old value, such as A mapped to A.
                result = true;
                }
            // False when no host, no chain element or no matching attribute value was found.
            return result;
            }
        }
    }
