namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Expressions
{
    using XmlMergeBasic;

    /// <summary>
    /// The template and extension files of the expressions, filled by its merger before its commands run.
    /// </summary>
    public interface IExpressionsSettings : IXmlBasicSettings
    {
    }
}
