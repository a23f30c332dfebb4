/*
 * Reports which of Alt, Control and Shift are held by masking Control.ModifierKeys, read afresh on
 * every access. The explicit IModifierKeysInfo members forward to protected virtual properties, so
 * a subclass can change what the interface reports.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common
{
	public class ModifierKeysInfo : IModifierKeysInfo
	{
		/// <summary>
		/// True only when the whole modifier set equals None, so any held modifier makes it false.
		/// </summary>
		protected virtual bool IsNoModifierKeyDown
		{
			get { return (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.None); }
		}

		protected virtual bool AltKeyDown
		{
			get { return ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt); }
		}

		protected virtual bool CtrlKeyDown
		{
			get { return ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control); }
		}

		protected virtual bool ShiftKeyDown
		{
			get { return ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift); }
		}

		#region IModifierKeysInfo members
		bool IModifierKeysInfo.AltKeyDown
		{
			get { return AltKeyDown; }		
		}

		bool IModifierKeysInfo.CtrlKeyDown
		{
			get { return CtrlKeyDown; }		
		}

		bool IModifierKeysInfo.ShiftKeyDown
		{
			get { return ShiftKeyDown; }		
		}

		bool IModifierKeysInfo.IsNoModifierKeyDown
		{
			get { return IsNoModifierKeyDown; }		
		}
		#endregion
	}
}
