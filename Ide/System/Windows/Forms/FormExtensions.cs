namespace System.Windows.Forms
{
    public static class FormExtensions
    {
        /// <summary>
        /// makes sure the form has the main screen as Owner.
        /// This is very important for the z-order of the windows (all windows have to be above the main window).
        /// </summary>
        /// <param name="form">The form to set the owner of</param>
        public static void MakeMainFormOwner(this System.Windows.Forms.Form form)
        {
            if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
            {
                // The designer has no main screen to attach to, so this call is rejected there.
                throw new NotSupportedException();
            }
            // When the main screen is not a Form, the as cast yields null, and the form ends up
            // with no owner.
            form.Owner = WindowExtensions.MainScreenInternal as Form;
        }
    }
}
