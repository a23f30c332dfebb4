/*
 * Handheld text box that lets subscribers veto typed characters: each WM_CHAR message is offered
 * to the FilterCharacter event before the base text box sees it.
 */
using System;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Microsoft.WindowsCE.Forms;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The attributes associate this type with IInputTextBox for the Handheld target platform.
    /// </summary>
    [PlatformFactory(typeof(InputTextBoxCF), typeof(IInputTextBox))]
    [PlatformFactoryUsage(TargetPlatform.Handheld)]
    public class InputTextBoxCF : OpenNETCF.Windows.Forms.TextBox2, IInputTextBox
    {
        private const int WM_CHAR = 0x0102;

        protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
        {
            //converting WM_CHAR message into FilterCharacter event
            if (m.Msg == WM_CHAR)
            {
                IntPtr wParam = m.WParam;
                int keyPressed = wParam.ToInt32();
                // The wParam of WM_CHAR carries the character code. When a handler cancels, the
                // message gets a zero result and base.WndProc is skipped, so the character never
                // reaches the text box.
                if (OnFilterCharacter(keyPressed))
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
            }

            base.WndProc(ref m);
        }

        private bool OnFilterCharacter(int character)
        {
            // Copying the delegate first keeps the null check and the call on the same instance.
            // All handlers share one args object, so Cancel holds whatever the last handler left
            // in it.
            System.EventHandler<FilterCharacterEventArgs> handler = filterCharacter;
            if (handler != null)
            {
                FilterCharacterEventArgs e = new FilterCharacterEventArgs(character);
                handler(this, e);
                return e.Cancel;
            }

            return false;
        }

        /// <summary>
        /// Explicit implementation, so subscribing is possible only through an IInputTextBox
        /// reference.
        /// </summary>
        event System.EventHandler<FilterCharacterEventArgs> IInputTextBox.FilterCharacter
        {
            add
            {
                filterCharacter += value;
            }
            remove
            {
                filterCharacter -= value;
            }
        }

        private System.EventHandler<FilterCharacterEventArgs> filterCharacter;
    }

}
