/*
 * Links the report's "tags" formula function to ReportTagValueResolver. The single rich-text
 * argument is the tag name, and whatever the resolver returns becomes the result.
 */
using Peldevio.ApplicationFramework.Tools.Reporting;
using FlexCelStub.Core;

namespace Peldevio.ApplicationFramework.Tools.Reporting.Generating
{
    public class TagsUserFunctionAdapterCF : TFlexCelUserFunction
    {
        private readonly ReportTagValueResolver reportTagValueResolver;

        public TagsUserFunctionAdapterCF(ReportTagValueResolver reportTagValueResolver)
        {
            this.reportTagValueResolver = reportTagValueResolver;
        }

        public override object Evaluate(object[] parameters)
        {
            // With no arguments, several arguments or a non-rich-text argument, the resolver is
            // asked for the empty tag.
            string tag = string.Empty;

            if (parameters != null && parameters.Length == 1 && parameters[0] is TRichString)
            {
                tag = ((TRichString)parameters[0]).Value;
            }

            return this.reportTagValueResolver.ResolveValue(tag);
        }
    }
}
