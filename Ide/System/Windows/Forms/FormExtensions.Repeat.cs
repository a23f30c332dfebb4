/*
 * Sets a WinForms form's owner to the main screen from the screen manager, and refuses to do so in
 * design mode.
 */
using System;
using System.Windows;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;

namespace System.Windows.Forms
{
    public static class FormExtensions
    {
        public static void MakeMainFormOwner(this Form form)
        {
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                throw new NotSupportedException(Peldevio.ApplicationFramework.CommonResources.MakingIndependentWindowOwnerOfMainWindowIsNotSupportedInDesignTime);
            }

            // If there is no main screen, or the main screen is not a Form, the as-cast yields
            // null and the form's owner is cleared.
            form.Owner = System.Windows.WindowExtensions.MainScreen as System.Windows.Forms.Form;
        }
    }
}
