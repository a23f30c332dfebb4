/*
 * Windows Forms TextBox registered through the platform factory as the IInputTextBox
 * implementation for all platforms and simulation; its FilterCharacter event keeps no handlers, so
 * none are ever raised.
 */
using Core.Api.DI.PlatformFactory;
using Core.Api.Platform;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [PlatformFactory(typeof(InputTextBox), typeof(IInputTextBox))]
    [PlatformFactoryUsage(TargetPlatform.All)]
    [PlatformFactorySimulationUsage]
    public class InputTextBox : TextBox, IInputTextBox
    {
        /// <inheritdoc/>
        event EventHandler<FilterCharacterEventArgs> IInputTextBox.FilterCharacter
        {
            add { }
            remove { }
        }
    }
}
