/*
 * Turns keyboard input into WinForms-style KeyDown, KeyPress and KeyUp events, folding in the
 * Shift, Control and Alt state read from user32. OnKey adds modifier flags to a key code and
 * raises the given handler. OnKeyPress turns a key message into one character through ToAscii
 * before raising KeyPress. Both return whether a handler set Handled.
 */
using System;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Common
{
	/// <summary>
	/// KeyboardHook
	/// </summary>
	public class KeyboardHook : LocalWindowsHook
	{
		#region Events
		/// <summary>
		/// KeyDown Event
		/// </summary>
		public event KeyEventHandler KeyDown;

		/// <summary>
		/// KeyPress Event
		/// </summary>
		public event KeyPressEventHandler KeyPress;

		/// <summary>
		/// KeyUp Event
		/// </summary>
		public event KeyEventHandler KeyUp;
		#endregion

		[System.Runtime.InteropServices.DllImport("user32")]
		private static extern int ToAscii(int virtualKeyCode, int scanCode, byte[] keyboardState, byte[] receivingBuffer, int
			stateFlag);

		[System.Runtime.InteropServices.DllImport("user32")]
		private static extern int GetKeyboardState(byte[] keyboardState);

		[System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto,
		CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
		private static extern short GetKeyState(int keyCode);

		private const int WM_KEYDOWN = 0x100;
		private const int WM_KEYUP = 0x101;
		private const int WM_SYSKEYDOWN = 0x104;
		private const int WM_SYSKEYUP = 0x105;
		private const byte vbKeyShift = 0x10;
		private const byte vbKeyControl = 0x11;
		private const byte vbKeyAlt = 0x12;
		private const byte KeyCapsLock = 0x14;
		private const byte vbKeyNumLock = 0x90;

		#region Methods
		private bool OnKey(int keyData, KeyEventHandler key)
		{
			// Each modifier adds its Keys flag when bit 0x80 of its GetKeyState result is set. For
			// example, keyData Keys.A with Shift held becomes Keys.A | Keys.Shift.
			KeyEventArgs kea = new KeyEventArgs((Keys)(keyData + ((((GetKeyState(0x10) & 0x80) == 0x80) ? (int)Keys.Shift : 0) +
			                                                       (((GetKeyState(0x11) & 0x80) == 0x80) ? (int)Keys.Control : 0) +
			                                                       (((GetKeyState(0x12) & 0x80) == 0x80) ? (int)Keys.Alt : 0))));
			key(this, kea);
			return kea.Handled;
		}

		private bool OnKeyPress(ref Message m, int keyData)
		{
			bool bIsShiftKeyDown = ((GetKeyState(vbKeyShift) & 0x80) == 0x80);
			byte[] keyState;
			int stateFlag;
			byte[] currentCharacter;
			IntPtr paramPointer = m.LParam;

			bool bIsCapsLockOn;

			#region KeyPressParamProcess
			bIsCapsLockOn = ((uint)GetKeyState(KeyCapsLock) > 0);
			keyState = new byte[256];

			// Bits 16 to 18 of LParam are masked out and XORed with 5, and the result is passed to
			// ToAscii as its scan-code argument.
			stateFlag = ((paramPointer.ToInt32() >> 16) & 7) ^ 5;
			GetKeyboardState(keyState);
			currentCharacter = new byte[2];

			// Only exactly one produced character raises KeyPress; zero or two characters return
			// false as unhandled.
			if (ToAscii(keyData, stateFlag, keyState, currentCharacter, 0) != 1)
				return false;

			char currentChar = (char)currentCharacter[0];
			// Letters are upper-cased only when exactly one of Caps Lock and Shift is active. With
			// both active, the character is left as ToAscii gave it.
			if (bIsCapsLockOn ^ bIsShiftKeyDown)
			{
				if (char.IsLetter(currentChar))
					currentChar = char.ToUpper(currentChar);
			}
			#endregion

			KeyPressEventArgs kprss = new KeyPressEventArgs(currentChar);
			KeyPress(this, kprss);
			return kprss.Handled;
		}
		#endregion
	}
}
