/*
 * Holds a name in a settable property and exposes it as IExpressionName.ExpressionName, which
 * reads and writes that same value.
 */
namespace Peldevio.ApplicationFramework.Common.Dynamics
{
    using Interfaces;

    public class ExpressionName : IExpressionName
    {
        //// ____________________	 Properties	
        public string Name { get; set; }

        string IExpressionName.ExpressionName
        {
            get { return Name; }
            set { Name = value; }
        }
    }
}
