using Peldevio.ApplicationFramework.Tools.Expressions;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// The project item of the expressions designer.
    /// </summary>
    public class ExpressionDesignerProjectItem : DesignerProjectItem
    {
        public ExpressionDesignerProjectItem()
        {
        }

        public ExpressionDesignerProjectItem(string name)
            : base(name, typeof(ExpressionManager))
        {
        }
    }
}
