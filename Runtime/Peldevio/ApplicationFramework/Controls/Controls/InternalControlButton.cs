/*
 * A Button whose ShouldBeep override always returns false; its constructor only calls the base
 * constructor.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    public class InternalControlButton : Button
    {
        #region Construction

        public InternalControlButton()
            : base()
        {
        }

        #endregion
        #region Protected Overriden Properties

        protected override bool ShouldBeep
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
