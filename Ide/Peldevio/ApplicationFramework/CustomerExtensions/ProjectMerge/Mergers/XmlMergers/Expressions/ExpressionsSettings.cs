/*
 * Exports XmlBasicSettings unchanged as the IExpressionsSettings that ExpressionsMerger and
 * ExpressionsMergeCommand receive.
 */
using System.ComponentModel.Composition;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Expressions
{
    [Export(typeof (IExpressionsSettings))]
    public class ExpressionsSettings : XmlMergeBasic.XmlBasicSettings, IExpressionsSettings
    {
    }
}
