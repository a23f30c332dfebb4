namespace Peldevio.ApplicationFramework.Tools.Reporting
{
    using System.Collections.Generic;
    using FlexCel.Core;
    using FlexCel.Report;
    using Peldevio.ApplicationFramework.Tools.Reporting.Generating;

    /// <summary>
    /// Backs the PeldevioFormat template function by looking up tag values through a resolver seeded
    /// with the tag names found in the template.
    /// </summary>
    public class TagsUserFunctionAdapter : TFlexCelUserFunction
    {
        private readonly ReportTagValueResolver resolver;

        public TagsUserFunctionAdapter(IEnumerable<string> preCacheTagNames)
            : this(new ReportTagValueResolver(preCacheTagNames))
        {
        }

        private TagsUserFunctionAdapter(ReportTagValueResolver resolver)
        {
            this.resolver = resolver;
        }

        /// <summary>
        /// Only a single rich-string argument is taken as the tag name. A null, missing, extra or
        /// non-string argument makes the resolver get an empty string.
        /// </summary>
        public override object Evaluate(object[] parameters)
        {
            var param = string.Empty;

            if (parameters != null
                && parameters.Length == 1
                && parameters[0] is TRichString)
            {
                param = ((TRichString)parameters[0]).Value;
            }

            return this.resolver.ResolveValue(param);
        }
    }
}
