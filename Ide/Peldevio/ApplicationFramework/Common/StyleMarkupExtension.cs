/*
 * Resolves a style for the element that a XAML attribute is set on. The constructor normalises the
 * given name through StyleHelper. ProvideValue then loads the style from resources for the target
 * element and falls back to the element's current Style when the lookup fails.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using Peldevio.ApplicationFramework.Common.Graphics.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using log4net;

namespace Peldevio.ApplicationFramework.Common
{
    public class StyleMarkupExtension : MarkupExtension
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(StyleMarkupExtension));

        private readonly string styleResourceName;

        public StyleMarkupExtension(string styleResourceName)
        {
            // The name is normalised once here, so ProvideValue only sees the StyleHelper form; an
            // empty result makes ProvideValue return null.
            this.styleResourceName = StyleHelper.GetStyleResourceName(styleResourceName);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = serviceProvider as IProvideValueTarget;

            if (String.IsNullOrEmpty(styleResourceName))
            {
                return null;
            }

            var result = StyleHelper.LoadStyleFromResource((FrameworkElement) target.TargetObject, styleResourceName);

            if (result == null)
            {
                // A missing style is logged, and the element's existing Style is returned, so the
                // assignment leaves it unchanged.
                logger.WarnFormat("Style '{0}' is not found for control '{1}'", styleResourceName, target.TargetObject.GetType());
                return ((FrameworkElement) target.TargetObject).Style;
            }

            return result;
        }
    }
}
